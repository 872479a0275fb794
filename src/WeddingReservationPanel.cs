/*
 * Lists reserved weddings. The panel pauses the animals in Etc mode, keeps the optional close
 * callback and makes one cell per entry in WorldData.WeddingSchedules.ReservedList. A cell shows
 * the date and both names, adds a stop notice when either partner is not living, and shows
 * "undecided" with no bride when a partner is missing.
 */
using System.Collections.Generic;
using UnityEngine;

public class WeddingReservationCell : AbstractListCell
{
	public UILabel DateLabel;
	public UILabel GroomNameLabel;
	public UILabel BrideNameLabel;
	public GameObject BridgeObject;
	
	public void Initialize(WeddingData.Info info)
	{
		// The full layout needs both partners; if either is null, the undecided layout below is
		// used.
		if ((info.Male != null) && (info.Female != null)) {
			// True when either partner is not living; it only appends the stop text to the date.
			bool isStop = (!info.Male.IsLiving || !info.Female.IsLiving);

			// 日付
			if (DateLabel != null) {
				DateLabel.text = info.StrDate;
				if (isStop) DateLabel.text += SystemTextExt.GetText(SystemText.WeddingReservationStop);
			}
			
			// 新郎名
			if (GroomNameLabel != null) {
				GroomNameLabel.text = info.Male.AutoNameLong;
			}
			
			// 新婦名
			if (BrideNameLabel != null) {
				BrideNameLabel.text = info.Female.AutoNameLong;
			}

			if (BridgeObject != null) {
				// The object between the names is shown only when both partners are present.
				BridgeObject.SetActive(true);
			}
		}
		else {
			// 日付
			if (DateLabel != null) {
				DateLabel.text = info.StrDate;
			}

			// 新郎名
			if (GroomNameLabel != null) {
				GroomNameLabel.text = SystemTextExt.GetText(SystemText.WeddingReservationUndecided);
			}
			
			// 新婦名
			if (BrideNameLabel != null) {
				// The bride label is cleared, because the undecided text is shown only in the
				// groom label.
				BrideNameLabel.text = null;
			}

			if (BridgeObject != null) {
				BridgeObject.SetActive(false);
			}
		}
	}
}

public class WeddingReservationPanel : AbstractListPanel
{
	// ########## Unity ########## 
	#region Unity
	private void Start()
	{
		// Plays the window-open sound when Unity starts the component.
		playSE("se_winopen");
	}
	#endregion Unity

	// --------------------------------
	#region Panel
	// Use this for initialization
    public void Initialize(CloseDelegate closeDelegate = null)
	{
		WorldData.PauseAllAnimals(WorldData.PauseMode.Etc);
		// Kept for the base panel, which is expected to call it on close.
		this.closeDelegate = closeDelegate;
		
		addCommonParts(SystemTextExt.GetText(SystemText.TitleWeddingReservation), true, true);

		base.initialize();
		
		createCellList();
    }
	
	public override void /* virtual */ Close()
    {
		// Resumes the Etc-mode pause that Initialize always makes.
		WorldData.ResumeAllAnimals(WorldData.PauseMode.Etc);
		
		base.Close ();
    }
	#endregion Panel
	
	// --------------------------------
	protected override void createCellList()
	{
		List<WeddingData.Info> infos = WorldData.WeddingSchedules.ReservedList;

		// A null or empty list creates no cells.
		if ((infos != null) && (infos.Count > 0)) {
			foreach (var info in infos) {
				GameObject obj = createCell();
				
				if (obj != null) {
					WeddingReservationCell weddingCell = obj.GetComponent<WeddingReservationCell>();
					if (weddingCell != null) {
						weddingCell.Initialize(info);
					}
				}
			}
		}
	}
}
