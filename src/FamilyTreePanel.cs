/*
 * Builds a family tree around one profile as a table of cells cloned from per-type templates.
 * createCellList first adds one cell for the parents, then one group per visible sibling: a Leader
 * cell and, for the central profile only, its visible children and its husband. Each cell's button
 * is colored by living state and role, and connector lines that would lead nowhere are destroyed.
 * A button click opens a single FamilyTreeProfilePanel through OpenProfilePanel, and that panel
 * may call Initialize again to re-center the tree on another profile.
 */
using System.Collections.Generic;
using UnityEngine;

public class FamilyTreePanel : AbstractListPanel {
    public UITable Table = null;

    private ProfileData centralProfile = null;
    private GameObject profilePanel = null;

	/// <summary>
	/// Living members get defaultColor, the central leader centralColor, living children and the
	/// husband childColor, and anyone not living deadColor.
	/// </summary>
	private readonly Color defaultColor = UnityUtility.MakeColor(223, 173, 88, 255);
    private readonly Color centralColor = UnityUtility.MakeColor(237, 70, 54, 255);
    private readonly Color childColor = UnityUtility.MakeColor(158, 198, 180, 255);
    private readonly Color deadColor = UnityUtility.MakeColor(204, 196, 183, 255);

    /// <summary>
    /// Indexed by casting cellType, so the array order must match the enum: Leader, Child, Husband,
    /// Parent.
    /// </summary>
    public GameObject[] CellTemplates = new GameObject[EnumUtility.Length<cellType>()];
    private enum cellType
    {
        Leader = 0,
        Child,
        Husband,
        Parent,
    }

    private struct cellData
    {
        public ProfileData Profile;
        public cellType Type;
        public cellData(ProfileData profile, cellType type) { Profile = profile; Type = type; }
    }

    public FamilyTreePanel()
	{
	}

    private void Awake()
    {
        // Templates are hidden so that only the clones made by createCell appear in the table.
        foreach(var template in CellTemplates)
        {
            template.SetActive(false);
        }
    }

    public void Initialize(ProfileData profile, CloseDelegate closeDelegate = null)
    {
        FamilyData familyData = WorldData.FindFamily(profile.CurrentFamilyId);

        string titleText = string.Format(SystemTextExt.GetText(SystemText.TitleFamilyTree), profile.Name, familyData.Name);
        addCommonParts(titleText, true, true);

        initialize();

        this.closeDelegate = closeDelegate;
        // Must be set before the list is built, since createCellList, createParentCell and
        // isCentral all read it.
        centralProfile = profile;

        RefleshCellList();
    }

    private bool isCentral(ProfileData profile) { return (profile.ProfileId == centralProfile.ProfileId); }
    
    /// <summary>
    /// Hides missing and unborn profiles and babies whose life data is marked hidden; every other
    /// profile is shown.
    /// </summary>
    private bool testViewFamily(ProfileData p)
    {
        if(p == null || p.IsFetus)
        {
            return false;
        }

        if (p.IsBaby)
        {
            HumanData childHuman = p.LifeData;
            if((childHuman != null) && childHuman.IsHide)
            {
                return false;
            }
        }

        return true;
    }

    protected override void createCellList()
    {
        createParentCell();

        List<ProfileData> listProfileData = new List<ProfileData>();

        // With a null sibling list the central profile forms the only group; otherwise only
        // siblings passing testViewFamily get groups, in list order.
        List<uint> brothers = centralProfile.AllBrothers;
        if (brothers != null)
        {
            for (int n = 0; n < brothers.Count; n++)
            {
                ProfileData p = WorldData.FindProfile(brothers[n]);
                if (testViewFamily(p))
                {
                    listProfileData.Add(p);
                }
            }
        }
        else
        {
            listProfileData.Add(centralProfile);
        }

        for (int i = 0; i < listProfileData.Count; i++)
        {
            ProfileData leader = listProfileData[i];

            List<cellData> list = new List<cellData>();
            list.Add(new cellData(leader, cellType.Leader));

            // Only the central profile's group lists children and then the husband; every other
            // sibling gets a Leader cell alone.
            if (isCentral(leader))
            {
                List<uint> children = leader.Children;
                if(children != null)
                {
                    foreach (uint childId in children)
                    {
                        ProfileData childProfile = WorldData.FindProfile(childId);
                        if (testViewFamily(childProfile))
                        {
                            list.Add(new cellData(childProfile, cellType.Child));
                        }
                    }
                }
                
                // A HusbandID of zero means none, so no lookup is made.
                ProfileData husband = (leader.HusbandID > 0) ? WorldData.FindProfile(leader.HusbandID) : null;
                if (husband != null)
                {
                    list.Add(new cellData(husband, cellType.Husband));
                }
            }

            for (int j = 0; j < list.Count; j++)
            {
                // isNextFamily keeps the downward line while more cells follow in this group, and
                // isNextLeader keeps the sibling line on each cell of every group but the last.
                // Example: a central leader with two children and a husband gives four cells, and
                // only the fourth loses NextFamilyLine.
                createCell(list[j], (j + 1 < list.Count), (i + 1 < listProfileData.Count));
            }
        }
    }

    private GameObject createParentCell()
    {
        // One Parent cell holds both parents; no cell is made when the list is null.
        List<uint> parents = centralProfile.Parents;
        if(parents != null)
        {
            GameObject cell = createCell(CellTemplates[(int)cellType.Parent], Table.transform);
            if (cell != null)
            {
                foreach (uint parentId in centralProfile.Parents)
                {
                    ProfileData profile = WorldData.FindProfile(parentId);

                    if (profile != null)
                    {
                        string buttonName;
                        // A male parent fills FatherButton and any other sex fills MotherButton,
                        // so two parents of the same sex would initialize the same button twice.
                        if (profile.Sex == ProfileData.SexCode.Male)
                        {
                            buttonName = "FatherButton";
                        }
                        else
                        {
                            buttonName = "MotherButton";
                        }

                        FamilyTreeButton button = cell.transform.Find(buttonName).GetComponent<FamilyTreeButton>();
                        button.Initialize(this, profile, (profile.IsLiving) ? defaultColor : deadColor);
                    }
                }
            }
            return cell;
        }
        return null;
    }

    private GameObject createCell(cellData data, bool isNextFamily, bool isNextLeader)
    {
        GameObject cell = createCell(CellTemplates[(int)data.Type], Table.transform);
        if (cell != null)
        {
            Color buttonColor = defaultColor;

            if (!data.Profile.IsLiving)
            {
                buttonColor = deadColor;
            }
            else
            {
                switch (data.Type)
                {
                    case cellType.Leader:
                        if (isCentral(data.Profile))
                        {
                            buttonColor = centralColor;
                        }
                        break;

                    case cellType.Child:
                    case cellType.Husband:
                        buttonColor = childColor;
                        break;
                }
            }

            FamilyTreeButton button = cell.GetComponentInChildren<FamilyTreeButton>();
            if(button != null)
            {
                button.Initialize(this, data.Profile, buttonColor);
            }

            // A leader with no parent list drops the lines that would lead up to the parent cell.
            if(data.Type == cellType.Leader)
            {
                if(data.Profile.Parents == null)
                {
                    deleteLine(cell, "ParentLines");
                }
            }

            if (!isNextFamily)
            {
                deleteLine(cell, "NextFamilyLine");
                deleteLine(cell, "NextFamilyLine2");
            }

            if (!isNextLeader)
            {
                deleteLine(cell, "NextLeaderLine");
            }

            return cell;
        }
        return null;
    }

    private void deleteLine(GameObject cell, string lineName)
    {
        Transform child = cell.transform.Find(lineName);
        if (child != null)
        {
            // Unity removes the destroyed object at the end of the current frame, not immediately.
            Object.Destroy(child.gameObject);
        }
    }

    public bool OpenProfilePanel(ProfileData data)
    {
        // Opens a panel only while none is held; Unity's null comparison also treats a destroyed
        // panel as null, so a closed profile panel allows a new one.
        if(profilePanel == null)
        {
            profilePanel = Root.AddFamilyTreeProfilePanel(data, this);
            return true;
        }
        return false;
    }
}
