/*
 * Works out how one person's profile relates to another's (blood kin, in-laws, spouse, or a social
 * tie) and uses that answer to decide who may become lovers, who may marry and who counts as close
 * family in speech checks. GetRelation snapshots both people into a package of two familyInfo
 * values, then asks analyzeBasic for a direct tie. If there is none, it reruns analyzeBasic from
 * my children, my parents, my siblings and my husband, and translates each hit through one of the
 * getRelationBase tables. After that it falls back to cousin, ancestor, great-aunt and
 * shared-ancestor searches over WorldData profiles, and finally to the social ties held on
 * HumanData.
 */
using System;
using System.Collections.Generic;

public static class BloodData
{
	/// <summary>
	/// Snapshot of one person: the id, the resolved profile and the slot that id occupies in that
	/// profile's current family.
	/// </summary>
	private struct familyInfo
	{
		public uint who;

		/// <summary>
		/// Stays FamilyIndex.Limit when the id is 0, the profile cannot be found, or the profile
		/// has no current family.
		/// </summary>
		public FamilyData.FamilyIndex index;

		public ProfileData prof;

		/// <summary>
		/// An id of 0 skips the lookup, so prof stays null and IsExist is false. A nonzero id that
		/// WorldData.FindProfile cannot resolve also leaves prof null.
		/// </summary>
		public familyInfo(uint _who)
		{
			who = _who;
			index = FamilyData.FamilyIndex.Limit;
			if (_who != 0)
			{
				prof = WorldData.FindProfile(_who);
				if (prof != null)
				{
					FamilyData curFamilyData = prof.CurFamilyData;
					if (curFamilyData != null)
					{
						index = curFamilyData.Find(_who);
					}
				}
			}
			else
			{
				prof = null;
			}
		}

		/// <summary>
		/// Same result as the id constructor, but starting from a profile already in hand; a null
		/// profile yields id 0 and IsExist false.
		/// </summary>
		public familyInfo(ProfileData _man)
		{
			index = FamilyData.FamilyIndex.Limit;
			if (_man != null)
			{
				prof = _man;
				who = _man.ProfileId;
				FamilyData curFamilyData = prof.CurFamilyData;
				if (curFamilyData != null)
				{
					index = curFamilyData.Find(who);
				}
			}
			else
			{
				prof = null;
				who = 0u;
			}
		}

		public bool IsExist
		{
			get
			{
				return prof != null;
			}
		}

		public int Birthday
		{
			get
			{
				return (prof == null) ? 0 : prof.BirthDay.Value;
			}
		}

		/// <summary>
		/// Empty snapshot used in place of a second person when the first cannot be resolved.
		/// </summary>
		public static familyInfo None
		{
			get
			{
				return new familyInfo(null);
			}
		}
	}

	/// <summary>
	/// Pairs "me" with "you" for one relation test; every relation is phrased as what you are to
	/// me.
	/// </summary>
	private struct package
	{
		public familyInfo myInfo;

		public familyInfo youInfo;

		public package(ProfileData _me, ProfileData _you)
		{
			myInfo = new familyInfo(_me);
			if (myInfo.IsExist)
			{
				youInfo = new familyInfo(_you);
			}
			else
			{
				youInfo = familyInfo.None;
			}
		}

		public package(uint _me, uint _you)
		{
			myInfo = new familyInfo(_me);
			if (myInfo.IsExist)
			{
				youInfo = new familyInfo(_you);
			}
			else
			{
				youInfo = familyInfo.None;
			}
		}

		/// <summary>
		/// Copies two ready snapshots; GetRelation uses this to swap in a relative as the new "me"
		/// while keeping the same "you".
		/// </summary>
		public package(familyInfo _me, familyInfo _you)
		{
			myInfo = _me;
			youInfo = _you;
		}

		public bool IsExist
		{
			get
			{
				return myInfo.IsExist;
			}
		}

		public bool IsHusband
		{
			get
			{
				// Dereferences both profiles, so both must exist. True when both share a current
				// family id and hold the Leader and Partner slots, in either order.
				return myInfo.prof.CurrentFamilyId == youInfo.prof.CurrentFamilyId && ((myInfo.index == FamilyData.FamilyIndex.Leader && youInfo.index == FamilyData.FamilyIndex.Partner) || (myInfo.index == FamilyData.FamilyIndex.Partner && youInfo.index == FamilyData.FamilyIndex.Leader));
			}
		}

		public static package None
		{
			get
			{
				return new package(null, null);
			}
		}

		public bool IsElder
		{
			get
			{
				// Delegates to ProfileData.IsElder on my profile; getBrother and the
				// sibling-in-law branch choose the Oldest/Big labels when it is true.
				return myInfo.prof.IsElder(youInfo.prof);
			}
		}
	}

	/// <summary>
	/// Values run 0 to 61 and double as indexes into relationLabels, so the order must not change.
	/// TestSpeakRelation3 also relies on it: every value below Great2GrandMother (24) counts as
	/// close kin.
	/// </summary>
	public enum Relation
	{
		Unknown = 0,
		Mother = 1,
		Father = 2,
		Parents = 3,
		Daughter = 4,
		Son = 5,
		Child = 6,
		GrandMother = 7,
		GrandFather = 8,
		OldestSister = 9,
		OldestBrother = 10,
		LittleSister = 11,
		LittleBrother = 12,
		GrandDaughter = 13,
		GrandSon = 14,
		GreatGrandMother = 15,
		GreatGrandFather = 16,
		ElderAunt = 17,
		ElderUncle = 18,
		LittleAunt = 19,
		LittleUncle = 20,
		Niece = 21,
		Nephew = 22,
		GreatGrandChild = 23,
		Great2GrandMother = 24,
		Great2GrandFather = 25,
		FemaleCousin = 26,
		MaleCousin = 27,
		GrandNiece = 28,
		Great2GrandChild = 29,
		GreatAunt = 30,
		GreatUncle = 31,
		BigSisterInLaw = 32,
		BigBrotherInLaw = 33,
		LittleSisterInLaw = 34,
		LittleBrotherInLaw = 35,
		AuntInLaw = 36,
		UncleInLaw = 37,
		NieceInLaw = 38,
		NephewInLaw = 39,
		MotherInLaw = 40,
		FatherInLaw = 41,
		DaughterInLaw = 42,
		SonInLaw = 43,
		BigSisterHusbandInLaw = 44,
		BigBrotherWifeInLaw = 45,
		LittleSisterHusbandInLaw = 46,
		LittleBrotherWifeInLaw = 47,
		Ancestor = 48,
		Descendant = 49,
		Relatives = 50,
		Me = 51,
		Wife = 52,
		Husband = 53,
		Fiance = 54,
		Lover = 55,
		BestFriend = 56,
		Rival = 57,
		GoodFriend = 58,
		Friends = 59,
		Acquaintance = 60,
		Others = 61
	}

	private static string[] relativesName;

	/// <summary>
	/// Filled on the first call to Label and then reused, so all texts are read once.
	/// </summary>
	private static string[] relationLabels = null;

	/// <summary>
	/// Builds the 62 labels in enum order on first use. Any Relation outside 0..61 returns null
	/// rather than throwing.
	/// </summary>
	public static string Label(Relation rel)
	{
		if (relationLabels == null)
		{
			relationLabels = new string[62]
			{
				SystemText.RelationUnknown.GetText(),
				SystemText.RelationMother.GetText(),
				SystemText.RelationFather.GetText(),
				SystemText.RelationParents.GetText(),
				SystemText.RelationDaughter.GetText(),
				SystemText.RelationSon.GetText(),
				SystemText.RelationChild.GetText(),
				SystemText.RelationGrandMother.GetText(),
				SystemText.RelationGrandFather.GetText(),
				SystemText.RelationOldestSister.GetText(),
				SystemText.RelationOldestBrother.GetText(),
				SystemText.RelationLittleSister.GetText(),
				SystemText.RelationLittleBrother.GetText(),
				SystemText.RelationGrandDaughter.GetText(),
				SystemText.RelationGrandSon.GetText(),
				SystemText.RelationGreatGrandMother.GetText(),
				SystemText.RelationGreatGrandFather.GetText(),
				SystemText.RelationElderAunt.GetText(),
				SystemText.RelationElderUncle.GetText(),
				SystemText.RelationLittleAunt.GetText(),
				SystemText.RelationLittleUncle.GetText(),
				SystemText.RelationNiece.GetText(),
				SystemText.RelationNephew.GetText(),
				SystemText.RelationGreatGrandChild.GetText(),
				SystemText.RelationGreat2GrandMother.GetText(),
				SystemText.RelationGreat2GrandFather.GetText(),
				SystemText.RelationFemaleCousin.GetText(),
				SystemText.RelationMaleCousin.GetText(),
				SystemText.RelationGrandNiece.GetText(),
				SystemText.RelationGreat2GrandChild.GetText(),
				SystemText.RelationGreatAunt.GetText(),
				SystemText.RelationGreatUncle.GetText(),
				SystemText.RelationBigSisterInLaw.GetText(),
				SystemText.RelationBigBrotherInLaw.GetText(),
				SystemText.RelationLittleSisterInLaw.GetText(),
				SystemText.RelationLittleBrotherInLaw.GetText(),
				SystemText.RelationAuntInLaw.GetText(),
				SystemText.RelationUncleInLaw.GetText(),
				SystemText.RelationNieceInLaw.GetText(),
				SystemText.RelationNephewInLaw.GetText(),
				SystemText.RelationMotherInLaw.GetText(),
				SystemText.RelationFatherInLaw.GetText(),
				SystemText.RelationDaughterInLaw.GetText(),
				SystemText.RelationSonInLaw.GetText(),
				SystemText.RelationBigSisterHusbandInLaw.GetText(),
				SystemText.RelationBigBrotherWifeInLaw.GetText(),
				SystemText.RelationLittleSisterHusbandInLaw.GetText(),
				SystemText.RelationLittleBrotherWifeInLaw.GetText(),
				SystemText.RelationAncestor.GetText(),
				SystemText.RelationDescendant.GetText(),
				SystemText.RelationRelatives.GetText(),
				SystemText.RelationMe.GetText(),
				SystemText.RelationWife.GetText(),
				SystemText.RelationHusband.GetText(),
				SystemText.RelationFiance.GetText(),
				SystemText.RelationLover.GetText(),
				SystemText.RelationBestFriend.GetText(),
				SystemText.RelationRival.GetText(),
				SystemText.RelationGoodFriend.GetText(),
				SystemText.RelationFriends.GetText(),
				SystemText.RelationAcquaintance.GetText(),
				SystemText.RelationOthers.GetText()
			};
		}
		if (relationLabels != null)
		{
			int num = (int)rel;
			if (num >= 0 && num < relationLabels.Length)
			{
				return relationLabels[num];
			}
		}
		return null;
	}

	/// <summary>
	/// Chooses between the female and the male form by the person's sex. Any other sex code gives
	/// Unknown, which callers treat as "no match" and then try the next test.
	/// </summary>
	private static Relation switchSexIndex(ProfileData.SexCode sex, Relation female, Relation male)
	{
		switch (sex)
		{
		case ProfileData.SexCode.Male:
			return male;
		case ProfileData.SexCode.Female:
			return female;
		default:
			return Relation.Unknown;
		}
	}

	/// <summary>
	/// Picks elder or younger sibling from pkg.IsElder and names it by your sex.
	/// </summary>
	private static Relation getBrother(package pkg, ProfileData.SexCode youSex)
	{
		if (pkg.IsElder)
		{
			return switchSexIndex(youSex, Relation.OldestSister, Relation.OldestBrother);
		}
		return switchSexIndex(youSex, Relation.LittleSister, Relation.LittleBrother);
	}

	/// <summary>
	/// Needs at least two parents for me and at least one child for you. If any of my parent ids
	/// appears among your children, you are my grandparent; for example, parents [10, 11] and
	/// children [11, 12] match on 11.
	/// </summary>
	private static Relation analyzeGrand(ProfileData me, ProfileData you)
	{
		List<uint> parents;
		List<uint> children;
		if ((parents = me.Parents) != null && parents.Count >= 2 && (children = you.Children) != null && children.Count > 0)
		{
			foreach (uint item in parents)
			{
				foreach (uint item2 in children)
				{
					if (item == item2)
					{
						return switchSexIndex(you.Sex, Relation.GrandMother, Relation.GrandFather);
					}
				}
			}
		}
		return Relation.Unknown;
	}

	/// <summary>
	/// Direct ties checked in fixed order, and the first hit wins: spouse, sibling through a shared
	/// old family, my child or sibling in my current family, my parent or sibling in yours,
	/// grandparent, grandchild, and then sibling-in-law. Returns Unknown when none applies.
	/// </summary>
	private static Relation analyzeBasic(package pkg)
	{
		if (pkg.IsHusband)
		{
			return switchSexIndex(pkg.youInfo.prof.Sex, Relation.Wife, Relation.Husband);
		}
		// A zero OldFamilyId is excluded so two people with no old family do not count as
		// siblings.
		if (pkg.myInfo.prof.OldFamilyId != 0 && pkg.myInfo.prof.OldFamilyId == pkg.youInfo.prof.OldFamilyId)
		{
			return getBrother(pkg, pkg.youInfo.prof.Sex);
		}
		FamilyData curFamilyData = pkg.myInfo.prof.CurFamilyData;
		if (curFamilyData != null && curFamilyData.IsChildZone(pkg.youInfo.who))
		{
			// Index Partner or lower marks a parent slot, so the other member of the child zone is
			// my child; otherwise it is my sibling.
			if (pkg.myInfo.index <= FamilyData.FamilyIndex.Partner)
			{
				return switchSexIndex(pkg.youInfo.prof.Sex, Relation.Daughter, Relation.Son);
			}
			return getBrother(pkg, pkg.youInfo.prof.Sex);
		}
		// Mirror of the check above, with me inside your family's child zone: a parent slot on
		// your side makes you my mother or father.
		curFamilyData = pkg.youInfo.prof.CurFamilyData;
		if (curFamilyData != null && curFamilyData.IsChildZone(pkg.myInfo.who))
		{
			if (pkg.youInfo.index <= FamilyData.FamilyIndex.Partner)
			{
				return switchSexIndex(pkg.youInfo.prof.Sex, Relation.Mother, Relation.Father);
			}
			return getBrother(pkg, pkg.youInfo.prof.Sex);
		}
		Relation relation = analyzeGrand(pkg.myInfo.prof, pkg.youInfo.prof);
		if (relation != 0)
		{
			return relation;
		}
		// Roles are swapped here. Only a nonzero result matters, and the label is rebuilt from
		// your sex as granddaughter or grandson.
		relation = analyzeGrand(pkg.youInfo.prof, pkg.myInfo.prof);
		if (relation != 0)
		{
			return switchSexIndex(pkg.youInfo.prof.Sex, Relation.GrandDaughter, Relation.GrandSon);
		}
		// If your husband is one of my brothers, you are my sister-in-law (or brother-in-law). Big
		// or Little comes from my IsElder check against that brother's profile.
		uint husbandID = pkg.youInfo.prof.HusbandID;
		List<uint> brothers;
		if ((brothers = pkg.myInfo.prof.Brothers) != null)
		{
			foreach (uint item in brothers)
			{
				if (item != husbandID)
				{
					continue;
				}
				if (pkg.myInfo.prof.IsElder(WorldData.FindProfile(item)))
				{
					return switchSexIndex(pkg.youInfo.prof.Sex, Relation.BigSisterInLaw, Relation.BigBrotherInLaw);
				}
				return switchSexIndex(pkg.youInfo.prof.Sex, Relation.LittleSisterInLaw, Relation.LittleBrotherInLaw);
			}
		}
		return Relation.Unknown;
	}

	/// <summary>
	/// Uses the first two parent ids. Returns None unless both resolve to profiles, so callers can
	/// test IsExist alone.
	/// </summary>
	private static package getParentsInfo(ProfileData man)
	{
		List<uint> parents;
		if ((parents = man.Parents) != null && parents.Count >= 2)
		{
			package result = new package(parents[0], parents[1]);
			// The package constructor only loads the second parent when the first exists, so both
			// flags are checked.
			if (result.myInfo.IsExist && result.youInfo.IsExist)
			{
				return result;
			}
		}
		return package.None;
	}

	/// <summary>
	/// Only a person in a parent slot (index at or below Partner) contributes children; for anyone
	/// else this returns null.
	/// </summary>
	private static List<uint> getChildrenID(familyInfo bas)
	{
		if (bas.index <= FamilyData.FamilyIndex.Partner)
		{
			return bas.prof.Children;
		}
		return null;
	}

	/// <summary>
	/// Collects the parents of each of my parents, skipping parents that do not resolve or that
	/// list fewer than two parents. It returns null when fewer than two parent ids are given, and
	/// may return an empty list.
	/// </summary>
	private static List<uint> grandParents(List<uint> parents)
	{
		if (parents != null && parents.Count >= 2)
		{
			List<uint> list = new List<uint>();
			foreach (uint parent in parents)
			{
				ProfileData profileData = WorldData.FindProfile(parent);
				if (profileData == null)
				{
					continue;
				}
				List<uint> parents2;
				if ((parents2 = profileData.Parents) != null && parents2.Count >= 2)
				{
					foreach (uint item in parents2)
					{
						list.Add(item);
					}
				}
			}
			return list;
		}
		return null;
	}

	/// <summary>
	/// Concatenates the Brothers lists of every resolvable grandparent; duplicates are kept.
	/// </summary>
	private static List<uint> grandBrothers(List<uint> grandList)
	{
		if (grandList != null && grandList.Count >= 2)
		{
			List<uint> list = new List<uint>();
			foreach (uint grand in grandList)
			{
				ProfileData profileData = WorldData.FindProfile(grand);
				if (profileData == null)
				{
					continue;
				}
				List<uint> brothers;
				if ((brothers = profileData.Brothers) != null && brothers.Count > 0)
				{
					foreach (uint item in brothers)
					{
						list.Add(item);
					}
				}
			}
			return list;
		}
		return null;
	}

	/// <summary>
	/// Depth-first search up the parent links for youID. It returns the generation gap minus one (0
	/// when youID is a direct parent, 1 for a grandparent) and -1 when not found. The search stops
	/// below depth 8, which also bounds loops in the parent data.
	/// </summary>
	private static int traceAncestor(int depth, ProfileData me, uint youID)
	{
		if (depth < 8)
		{
			List<uint> parents;
			if ((parents = me.Parents) != null && parents.Count > 0)
			{
				foreach (uint item in parents)
				{
					if (item == youID)
					{
						return depth;
					}
				}
				// Keeps the smallest depth over all branches. Recursive results are at least depth
				// + 1, so the found > 0 test only filters out -1.
				int nearest = -1;
				foreach (uint item2 in parents)
				{
					ProfileData profileData = WorldData.FindProfile(item2);
					if (profileData != null)
					{
						int found = traceAncestor(depth + 1, profileData, youID);
						if (found > 0 && (found < nearest || nearest < 0))
						{
							nearest = found;
						}
					}
				}
				return nearest;
			}
		}
		return -1;
	}

	/// <summary>
	/// Lists this person plus parents, grandparents and great-grandparents: at most 1 + 2 + 4 + 8 =
	/// 15 ids, and duplicates are allowed. A generation is only added through a profile with at
	/// least two parents.
	/// </summary>
	private static List<uint> nearListAncestor(ProfileData prof)
	{
		List<uint> list = new List<uint>();
		list.Add(prof.ProfileId);
		List<uint> parents;
		if ((parents = prof.Parents) != null && parents.Count >= 2)
		{
			foreach (uint item in parents)
			{
				list.Add(item);
				ProfileData profileData = WorldData.FindProfile(item);
				List<uint> parents2;
				// A listed parent id that does not resolve to a profile adds its id but no
				// further ancestors.
				if (profileData == null || (parents2 = profileData.Parents) == null || parents2.Count < 2)
				{
					continue;
				}
				foreach (uint item2 in parents2)
				{
					list.Add(item2);
					ProfileData profileData2 = WorldData.FindProfile(item2);
					List<uint> parents3;
					if (profileData2 != null && (parents3 = profileData2.Parents) != null && parents3.Count >= 2)
					{
						foreach (uint item3 in parents3)
						{
							list.Add(item3);
						}
					}
				}
			}
		}
		return list;
	}

	/// <summary>
	/// Translates "what you are to my child" into "what you are to me". For example, my child's
	/// Mother becomes my Wife and my child's Son becomes my GrandSon. Unlisted inputs give Unknown.
	/// </summary>
	private static Relation getRelationBaseChild(Relation r)
	{
		switch (r)
		{
		case Relation.Me:
			return Relation.Child;
		case Relation.Wife:
			return Relation.DaughterInLaw;
		case Relation.Husband:
			return Relation.SonInLaw;
		case Relation.Mother:
			return Relation.Wife;
		case Relation.Father:
			return Relation.Husband;
		case Relation.Daughter:
			return Relation.GrandDaughter;
		case Relation.Son:
			return Relation.GrandSon;
		case Relation.GrandMother:
			return Relation.MotherInLaw;
		case Relation.GrandFather:
			return Relation.FatherInLaw;
		case Relation.OldestSister:
			return Relation.Daughter;
		case Relation.OldestBrother:
			return Relation.Son;
		case Relation.LittleSister:
			return Relation.Daughter;
		case Relation.LittleBrother:
			return Relation.Son;
		case Relation.GrandDaughter:
			return Relation.GreatGrandChild;
		case Relation.GrandSon:
			return Relation.GreatGrandChild;
		case Relation.BigSisterInLaw:
			return Relation.DaughterInLaw;
		case Relation.BigBrotherInLaw:
			return Relation.SonInLaw;
		case Relation.LittleSisterInLaw:
			return Relation.DaughterInLaw;
		case Relation.LittleBrotherInLaw:
			return Relation.SonInLaw;
		default:
			return Relation.Unknown;
		}
	}

	/// <summary>
	/// Translates "what you are to my parent" into "what you are to me". For example, my parent's
	/// Husband becomes my Father and my parent's OldestSister becomes my ElderAunt; a parent's
	/// Daughter or Son always maps to the Oldest form.
	/// </summary>
	private static Relation getRelationBaseParent(Relation r)
	{
		switch (r)
		{
		case Relation.Me:
			return Relation.Parents;
		case Relation.Wife:
			return Relation.Mother;
		case Relation.Husband:
			return Relation.Father;
		case Relation.Mother:
			return Relation.GrandMother;
		case Relation.Father:
			return Relation.GrandFather;
		case Relation.Daughter:
			return Relation.OldestSister;
		case Relation.Son:
			return Relation.OldestBrother;
		case Relation.GrandMother:
			return Relation.GreatGrandMother;
		case Relation.GrandFather:
			return Relation.GreatGrandFather;
		case Relation.OldestSister:
			return Relation.ElderAunt;
		case Relation.OldestBrother:
			return Relation.ElderUncle;
		case Relation.LittleSister:
			return Relation.LittleAunt;
		case Relation.LittleBrother:
			return Relation.LittleUncle;
		case Relation.GrandDaughter:
			return Relation.Niece;
		case Relation.GrandSon:
			return Relation.Nephew;
		case Relation.BigSisterInLaw:
			return Relation.AuntInLaw;
		case Relation.BigBrotherInLaw:
			return Relation.UncleInLaw;
		case Relation.LittleSisterInLaw:
			return Relation.AuntInLaw;
		case Relation.LittleBrotherInLaw:
			return Relation.UncleInLaw;
		default:
			return Relation.Unknown;
		}
	}

	/// <summary>
	/// Translates "what you are to my sibling" into "what you are to me". GetRelation resolves the
	/// Wife and Husband cases itself before consulting this table.
	/// </summary>
	private static Relation getRelationBaseBrother(Relation r)
	{
		switch (r)
		{
		case Relation.Me:
			return Relation.Unknown;
		case Relation.Wife:
			return Relation.BigSisterInLaw;
		case Relation.Husband:
			return Relation.BigBrotherInLaw;
		case Relation.Mother:
			return Relation.Mother;
		case Relation.Father:
			return Relation.Father;
		case Relation.Daughter:
			return Relation.Niece;
		case Relation.Son:
			return Relation.Nephew;
		case Relation.GrandMother:
			return Relation.Relatives;
		case Relation.GrandFather:
			return Relation.Relatives;
		case Relation.OldestSister:
			return Relation.OldestSister;
		case Relation.OldestBrother:
			return Relation.OldestBrother;
		case Relation.LittleSister:
			return Relation.LittleSister;
		case Relation.LittleBrother:
			return Relation.LittleBrother;
		case Relation.GrandDaughter:
			return Relation.GrandNiece;
		case Relation.GrandSon:
			return Relation.GrandNiece;
		case Relation.BigSisterInLaw:
			return Relation.BigSisterInLaw;
		case Relation.BigBrotherInLaw:
			return Relation.BigBrotherInLaw;
		case Relation.LittleSisterInLaw:
			return Relation.LittleSisterInLaw;
		case Relation.LittleBrotherInLaw:
			return Relation.LittleBrotherInLaw;
		default:
			return Relation.Unknown;
		}
	}

	/// <summary>
	/// Translates "what you are to my husband" into "what you are to me". For example, his Mother
	/// becomes my MotherInLaw, while his children and grandchildren keep their labels.
	/// </summary>
	private static Relation getRelationBaseHusband(Relation r)
	{
		switch (r)
		{
		case Relation.Me:
			return Relation.Husband;
		case Relation.Wife:
			return Relation.Me;
		case Relation.Husband:
			return Relation.Me;
		case Relation.Mother:
			return Relation.MotherInLaw;
		case Relation.Father:
			return Relation.FatherInLaw;
		case Relation.Daughter:
			return Relation.Daughter;
		case Relation.Son:
			return Relation.Son;
		case Relation.GrandMother:
			return Relation.Relatives;
		case Relation.GrandFather:
			return Relation.Relatives;
		case Relation.OldestSister:
			return Relation.BigSisterInLaw;
		case Relation.OldestBrother:
			return Relation.BigBrotherInLaw;
		case Relation.LittleSister:
			return Relation.LittleSisterInLaw;
		case Relation.LittleBrother:
			return Relation.LittleBrotherInLaw;
		case Relation.GrandDaughter:
			return Relation.GrandDaughter;
		case Relation.GrandSon:
			return Relation.GrandSon;
		case Relation.BigSisterInLaw:
			return Relation.Relatives;
		case Relation.BigBrotherInLaw:
			return Relation.Relatives;
		case Relation.LittleSisterInLaw:
			return Relation.Relatives;
		case Relation.LittleBrotherInLaw:
			return Relation.Relatives;
		default:
			return Relation.Unknown;
		}
	}

	/// <summary>
	/// Tries the tests from nearest to farthest, and the first nonzero answer ends the search.
	/// Results reached through a relative are rewritten by the matching getRelationBase table.
	/// </summary>
	public static Relation GetRelation(ProfileData me, ProfileData you)
	{
		// The same id returns Me before any profile lookup.
		if (me.ProfileId == you.ProfileId)
		{
			return Relation.Me;
		}
		package pkg = new package(me, you);
		// When my profile cannot be resolved, every test is skipped and the result is Unknown.
		if (pkg.IsExist)
		{
			Relation relation = analyzeBasic(pkg);
			if (relation != 0)
			{
				return relation;
			}
			List<uint> list = getChildrenID(pkg.myInfo);
			if (list != null && list.Count > 0)
			{
				foreach (uint item in list)
				{
					familyInfo bas = new familyInfo(item);
					// Only members whose family index is below Child2nd are used as a stepping
					// stone.
					if (bas.IsExist && bas.index < FamilyData.FamilyIndex.Child2nd)
					{
						package pkg2 = new package(bas, pkg.youInfo);
						// The translated value is returned even when the table gives Unknown, so
						// any direct hit through a child ends the search.
						relation = analyzeBasic(pkg2);
						if (relation != 0)
						{
							return getRelationBaseChild(relation);
						}
					}
				}
			}
			package parentsInfo = getParentsInfo(me);
			if (parentsInfo.IsExist)
			{
				package pkg3 = new package(parentsInfo.myInfo, pkg.youInfo);
				// My first parent is tried, then my second; both are translated by the parent
				// table.
				relation = analyzeBasic(pkg3);
				if (relation != 0)
				{
					return getRelationBaseParent(relation);
				}
				pkg3 = new package(parentsInfo.youInfo, pkg.youInfo);
				relation = analyzeBasic(pkg3);
				if (relation != 0)
				{
					return getRelationBaseParent(relation);
				}
			}
			List<uint> brothers;
			if ((brothers = pkg.myInfo.prof.Brothers) != null && brothers.Count > 0)
			{
				foreach (uint item2 in brothers)
				{
					familyInfo bas2 = new familyInfo(item2);
					if (bas2.IsExist && bas2.index < FamilyData.FamilyIndex.Child2nd)
					{
						package pkg4 = new package(bas2, pkg.youInfo);
						// Here you are the spouse of one of my siblings. The Big or Little label
						// compares me with you through pkg.IsElder, not with the sibling.
						relation = analyzeBasic(pkg4);
						switch (relation)
						{
						case Relation.Wife:
							return (!pkg.IsElder) ? Relation.LittleSisterInLaw : Relation.BigSisterInLaw;
						case Relation.Husband:
							return (!pkg.IsElder) ? Relation.LittleBrotherInLaw : Relation.BigBrotherInLaw;
						default:
							if (relation != 0)
							{
								return getRelationBaseBrother(relation);
							}
							break;
						}
					}
				}
			}
			// My husband becomes the stepping stone, and his relation is translated by
			// getRelationBaseHusband.
			uint husbandID = me.HusbandID;
			if (husbandID != 0)
			{
				familyInfo bas3 = new familyInfo(husbandID);
				if (bas3.IsExist)
				{
					package pkg5 = new package(bas3, pkg.youInfo);
					relation = analyzeBasic(pkg5);
					if (relation != 0)
					{
						return getRelationBaseHusband(relation);
					}
				}
			}
			List<uint> parents;
			List<uint> parents2;
			// Any parent id present in both lists makes you a FemaleCousin or MaleCousin by your
			// sex.
			if ((parents = pkg.myInfo.prof.Parents) != null && (parents2 = pkg.youInfo.prof.Parents) != null && parents.Count > 0 && parents2.Count > 0)
			{
				foreach (uint item3 in parents)
				{
					foreach (uint item4 in parents2)
					{
						if (item3 == item4)
						{
							return switchSexIndex(pkg.youInfo.prof.Sex, Relation.FemaleCousin, Relation.MaleCousin);
						}
					}
				}
			}
			// Searches my ancestors for you. Depths 0 to 3 index the table by generation; for
			// example, depth 2 with a female "you" gives GreatGrandMother. Depths 4 to 7 give
			// Ancestor.
			int num = traceAncestor(0, pkg.myInfo.prof, you.ProfileId);
			if (num >= 0)
			{
				if (num < 4)
				{
					Relation[,] array = new Relation[4, 2]
					{
						{
							Relation.Mother,
							Relation.Father
						},
						{
							Relation.GrandMother,
							Relation.GrandFather
						},
						{
							Relation.GreatGrandMother,
							Relation.GreatGrandFather
						},
						{
							Relation.Great2GrandMother,
							Relation.Great2GrandFather
						}
					};
					return switchSexIndex(pkg.youInfo.prof.Sex, array[num, 0], array[num, 1]);
				}
				if (num >= 0)
				{
					return Relation.Ancestor;
				}
			}
			// Same search with the roles reversed, so you are my descendant. Beyond depth 3 the
			// result is Descendant.
			num = traceAncestor(0, pkg.youInfo.prof, me.ProfileId);
			if (num >= 0)
			{
				if (num < 4)
				{
					Relation[,] array2 = new Relation[4, 2]
					{
						{
							Relation.Daughter,
							Relation.Son
						},
						{
							Relation.GrandDaughter,
							Relation.GrandSon
						},
						{
							Relation.GreatGrandChild,
							Relation.GreatGrandChild
						},
						{
							Relation.Great2GrandChild,
							Relation.Great2GrandChild
						}
					};
					return switchSexIndex(pkg.youInfo.prof.Sex, array2[num, 0], array2[num, 1]);
				}
				return Relation.Descendant;
			}
			// You are my GreatAunt or GreatUncle when your id is among the siblings of my
			// grandparents.
			List<uint> list2 = grandParents(me.Parents);
			if (list2 != null && list2.Count >= 2)
			{
				List<uint> list3 = grandBrothers(list2);
				if (list3 != null && list3.Count > 0)
				{
					foreach (uint item5 in list3)
					{
						if (item5 == you.ProfileId)
						{
							return switchSexIndex(pkg.youInfo.prof.Sex, Relation.GreatAunt, Relation.GreatUncle);
						}
					}
				}
			}
			// Any id shared between the two three-generation lists, including either person's own
			// id, makes you Relatives.
			List<uint> list4 = nearListAncestor(me);
			List<uint> list5 = nearListAncestor(you);
			if (list4 != null && list5 != null)
			{
				foreach (uint item6 in list4)
				{
					foreach (uint item7 in list5)
					{
						if (item6 == item7)
						{
							return Relation.Relatives;
						}
					}
				}
			}
			// Social ties are tested only after all kin checks, in this precedence: fiance, lover,
			// best friend, rival, good friend, friend, acquaintance.
			HumanData lifeData = me.LifeData;
			HumanData human = you.LifeData;
			if (lifeData != null && human != null)
			{
				if (lifeData.IsFiance(human))
				{
					return Relation.Fiance;
				}
				if (lifeData.IsLover(human))
				{
					return Relation.Lover;
				}
				if (lifeData.IsBestFriend(human))
				{
					return Relation.BestFriend;
				}
				if (lifeData.IsRival(human))
				{
					return Relation.Rival;
				}
				if (lifeData.IsGoodFriend(human))
				{
					return Relation.GoodFriend;
				}
				if (lifeData.IsFriend(human))
				{
					return Relation.Friends;
				}
				if (lifeData.IsAcquaintance(human))
				{
					return Relation.Acquaintance;
				}
			}
		}
		return Relation.Unknown;
	}

	/// <summary>
	/// True for the king, for the recorded successor, and for anyone whose parent list contains the
	/// successor id.
	/// </summary>
	public static bool IsKingOrSuccessor(HumanData man)
	{
		if (man.IsKing)
		{
			return true;
		}
		uint successorId = WorldData.SaveData.KingData.SuccessorId;
		if (successorId == man.ManId)
		{
			return true;
		}
		List<uint> parents;
		if ((parents = man.Profile.Parents) != null)
		{
			foreach (uint item in parents)
			{
				if (successorId == item)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Only members of the Striker group can qualify: the patriarch, the successor or the next
	/// successor.
	/// </summary>
	public static bool IsStrikerOrSuccessor(HumanData man)
	{
		if (man.Company == HumanData.Group.Striker)
		{
			if (WorldData.Companys.Strikers.IsPatriarch(man))
			{
				return true;
			}
			if (WorldData.Companys.Strikers.IsSuccessor(man))
			{
				return true;
			}
			if (WorldData.Companys.Strikers.IsNextSuccessor(man))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Rule applied when a royal proposes. No partner from the Royal group is allowed. A king or
	/// successor also may not marry the Striker head line, and, outside initial data generation,
	/// may not marry a first-generation person.
	/// </summary>
	private static bool isCanMarryRoyal(HumanData me, HumanData you)
	{
		if (you.Company == HumanData.Group.Royal)
		{
			return false;
		}
		if (IsKingOrSuccessor(me))
		{
			if (IsStrikerOrSuccessor(you))
			{
				return false;
			}
			if (!WorldData.IsMakingInitialData && you.IsFirstGeneration)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// No partner from the Striker group is allowed. A Striker head-line member may only marry
	/// People or Farmer members who are not in the king's line.
	/// </summary>
	public static bool IsCanMarryStriker(HumanData me, HumanData you)
	{
		if (you.Company == HumanData.Group.Striker)
		{
			return false;
		}
		if (IsStrikerOrSuccessor(me))
		{
			switch (you.Company)
			{
			case HumanData.Group.People:
			case HumanData.Group.Farmer:
				if (IsKingOrSuccessor(you))
				{
					return false;
				}
				break;
			default:
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// A Knight holding one of the three leading jobs; testMagicLeader is the same test for the
	/// Gunner group.
	/// </summary>
	private static bool testKnightLeader(HumanData man)
	{
		if (man.Company == HumanData.Group.Knight && (man.CurrentJob == JobTitle.Index.KnightCaptain || man.CurrentJob == JobTitle.Index.GunnerMaster || man.CurrentJob == JobTitle.Index.Chairperson))
		{
			return true;
		}
		return false;
	}

	private static bool testMagicLeader(HumanData man)
	{
		if (man.Company == HumanData.Group.Gunner && (man.CurrentJob == JobTitle.Index.GunnerMaster || man.CurrentJob == JobTitle.Index.KnightCaptain || man.CurrentJob == JobTitle.Index.Chairperson))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// One-directional job rule, so IsCanMarriage calls it both ways. Royals use isCanMarryRoyal. A
	/// Knight leader may not marry a Gunner leader, nor the reverse. Farmers and People are always
	/// allowed, and any group not listed is refused.
	/// </summary>
	private static bool testMarryJob(HumanData me, HumanData you)
	{
		if (me.IsRoyal)
		{
			return isCanMarryRoyal(me, you);
		}
		switch (me.Company)
		{
		case HumanData.Group.Striker:
			if (IsCanMarryStriker(me, you))
			{
				return true;
			}
			break;
		case HumanData.Group.Knight:
			if (testKnightLeader(me) && testMagicLeader(you))
			{
				break;
			}
			return true;
		case HumanData.Group.Gunner:
			if (testMagicLeader(me) && testKnightLeader(you))
			{
				break;
			}
			return true;
		case HumanData.Group.Farmer:
		case HumanData.Group.People:
			return true;
		}
		return false;
	}

	/// <summary>
	/// Living adults in one of the six listed groups; any other group fails.
	/// </summary>
	private static bool testAdult(HumanData man)
	{
		if (man.IsLiving && man.IsAdult)
		{
			switch (man.Company)
			{
			case HumanData.Group.Royal:
			case HumanData.Group.Knight:
			case HumanData.Group.Striker:
			case HumanData.Group.Gunner:
			case HumanData.Group.Farmer:
			case HumanData.Group.People:
				return true;
			default:
				return false;
			}
		}
		return false;
	}

	/// <summary>
	/// After the base lover test, a royal paired with a first-generation or top-Striker person is
	/// allowed without the kinship check. Everyone else must also pass testMarriageRelation.
	/// </summary>
	public static bool IsCanLover(HumanData me, HumanData you)
	{
		if (testLoverRelation(me, you))
		{
			if (me.IsRoyal && (you.IsFirstGeneration || you.IsTopStriker))
			{
				return true;
			}
			if (you.IsRoyal && (me.IsFirstGeneration || me.IsTopStriker))
			{
				return true;
			}
			if (!testMarriageRelation(me, you))
			{
				return false;
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Rejects null people, the same sex or an unknown sex, the same family id, any non-Human
	/// tribe, either person already married, and anyone not adult.
	/// </summary>
	private static bool testLoverRelation(HumanData me, HumanData you)
	{
		if (me == null || you == null)
		{
			return false;
		}
		if (me.Sex == you.Sex || me.FamilyId == you.FamilyId || me.Sex == ProfileData.SexCode.Unknown || you.Sex == ProfileData.SexCode.Unknown || me.Tribe != AnimalData.TribeCode.Human || you.Tribe != AnimalData.TribeCode.Human || me.IsMarriaged || you.IsMarriaged || !me.IsAdult || !you.IsAdult)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// testJob lets a caller skip the group and job rules; the lover, adult and kinship tests
	/// always apply.
	/// </summary>
	public static bool IsCanMarriage(bool testJob, HumanData me, HumanData you)
	{
		if (!testLoverRelation(me, you) || !testAdult(me) || !testAdult(you))
		{
			return false;
		}
		if (testJob)
		{
			if (!testMarryJob(me, you))
			{
				return false;
			}
			if (!testMarryJob(you, me))
			{
				return false;
			}
		}
		if (!testMarriageRelation(me, you))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Forbids every relation listed here, from close kin up to great-grandchild, all in-laws, Me
	/// and spouses. Unknown, cousins, Great2Grand relations, GreatAunt/Uncle, Ancestor, Descendant,
	/// Relatives and the social ties all pass.
	/// </summary>
	private static bool testMarriageRelation(HumanData me, HumanData you)
	{
		switch (GetRelation(me.Profile, you.Profile))
		{
		case Relation.Mother:
		case Relation.Father:
		case Relation.Parents:
		case Relation.Daughter:
		case Relation.Son:
		case Relation.Child:
		case Relation.GrandMother:
		case Relation.GrandFather:
		case Relation.OldestSister:
		case Relation.OldestBrother:
		case Relation.LittleSister:
		case Relation.LittleBrother:
		case Relation.GrandDaughter:
		case Relation.GrandSon:
		case Relation.GreatGrandMother:
		case Relation.GreatGrandFather:
		case Relation.ElderAunt:
		case Relation.ElderUncle:
		case Relation.LittleAunt:
		case Relation.LittleUncle:
		case Relation.Niece:
		case Relation.Nephew:
		case Relation.GreatGrandChild:
		case Relation.BigSisterInLaw:
		case Relation.BigBrotherInLaw:
		case Relation.LittleSisterInLaw:
		case Relation.LittleBrotherInLaw:
		case Relation.AuntInLaw:
		case Relation.UncleInLaw:
		case Relation.NieceInLaw:
		case Relation.NephewInLaw:
		case Relation.MotherInLaw:
		case Relation.FatherInLaw:
		case Relation.DaughterInLaw:
		case Relation.SonInLaw:
		case Relation.BigSisterHusbandInLaw:
		case Relation.BigBrotherWifeInLaw:
		case Relation.LittleSisterHusbandInLaw:
		case Relation.LittleBrotherWifeInLaw:
		case Relation.Me:
		case Relation.Wife:
		case Relation.Husband:
			return false;
		default:
			return true;
		}
	}

	/// <summary>
	/// People sharing a home area always pass; everyone else needs a close relation.
	/// </summary>
	public static bool TestSpeakFamily(HumanData me, HumanData you)
	{
		if (me != null && you != null)
		{
			if (me.HomeArea.IsEqual(you.HomeArea))
			{
				return true;
			}
			return TestSpeakRelation3(me, you);
		}
		return false;
	}

	/// <summary>
	/// Passes for relations 1 to 23 (Mother through GreatGrandChild) and for Me, Wife and Husband;
	/// Unknown and everything else fails.
	/// </summary>
	public static bool TestSpeakRelation3(HumanData me, HumanData you)
	{
		if (me != null && you != null)
		{
			Relation relation = GetRelation(me.Profile, you.Profile);
			if (relation != 0)
			{
				if (relation < Relation.Great2GrandMother)
				{
					return true;
				}
				switch (relation)
				{
				case Relation.Me:
				case Relation.Wife:
				case Relation.Husband:
					return true;
				}
			}
		}
		return false;
	}
}
