/*
 * Message overlay whose black screen mask forwards taps to a caller-supplied delegate, optionally
 * closing after the first tap. It pauses animals in DailyAngel mode only when
 * WorldData.IsDailyAngel is false, and Close resumes only that pause.
 */
using UnityEngine;

public class AngelPanel : AbstractPanel {

	
	public delegate void ScreenButtonDelegate();
	
	protected ScreenButtonDelegate screenButtonDelegate;

	public UILabel MessageLabel;

	private bool isPauseStart;

	private bool isCloseScreenButtonClick;
	
	public void Initialize(string message, ScreenButtonDelegate screenButtonDelegate, bool isCloseScreenButtonClick) {
		base.initialize();

		this.screenButtonDelegate = screenButtonDelegate;
		this.isCloseScreenButtonClick = isCloseScreenButtonClick;
		
		if(!WorldData.IsDailyAngel) {
			WorldData.PauseAllAnimals(WorldData.PauseMode.DailyAngel);
			this.isPauseStart = true;
		}
		
		this.SetMessage(message);
	}
	
	protected override void addMaskCollider() {
		this.addMaskColliderBlack(ScreenButtonClick);
	}

	public void SetMessage(string message) {
		if(this.MessageLabel != null) {
			this.MessageLabel.text = GetKinsokuText(this.MessageLabel, message);
		}
	}
	
	public override void Close() {
		base.Close();

		if(this.isPauseStart) {
			WorldData.ResumeAllAnimals(WorldData.PauseMode.DailyAngel);
		}
	}
	
	/// <summary>
	/// With no delegate, taps do nothing and the panel stays open. Clearing the delegate before
	/// Close stops later taps from firing it again.
	/// </summary>
	public void ScreenButtonClick() {
		if(this.screenButtonDelegate != null) {
			this.screenButtonDelegate();
			
			if(this.isCloseScreenButtonClick) {
				this.screenButtonDelegate = null;
				this.Close();
			}
		}
	}
}
