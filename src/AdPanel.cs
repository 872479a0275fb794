/*
 * Shows an advertisement as a list or a cut-in, then closes itself on the first frame the matching
 * GameSystem flag reads false.
 */
using UnityEngine;

public class AdPanel :  AbstractPanel {

	public enum Modes {
		ListView = 0,
		CutIn = 1,
	}
	
	private Modes mode;
	public Modes Mode { get { return this.mode; } }

	public void Initialize(Modes mode, AbstractPanel.CloseDelegate closeDelegate = null) {
		base.initialize();

		this.mode = mode;

		this.closeDelegate = closeDelegate;

		switch(mode) {
			case Modes.ListView:
				GameSystem.Instance.AdListView();
				break;

			case Modes.CutIn:
				GameSystem.Instance.AdCutIn();
				break;
		}
	}

	// Update is called once per frame
	void Update () {
		
		bool isClose = false;
		
		// Only the flag for the current mode is checked. Any other mode value leaves isClose
		// false, so the panel stays open.
		switch(this.mode) {
			case Modes.ListView:
				isClose = !GameSystem.Instance.IsAdListFlg;
				break;
				
			case Modes.CutIn:
				isClose = !GameSystem.Instance.IsAdCutInFlg;
				break;
		}

		if(isClose) {
			this.Close();
		}
	}
}
