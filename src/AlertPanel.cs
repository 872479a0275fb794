/*
 * Modal message box with up to three buttons, each described by a ButtonParam that names a method
 * to invoke on a target object. Initialize fills the text and shows only as many buttons as there
 * are params. It also pauses animals if the world was not already paused, and Close and OnDestroy
 * undo that pause only when this panel started it.
 */
using UnityEngine;

public class AlertPanel : AbstractPanel {

	public UIButton[] Buttons = new UIButton[buttonMax];
	public UILabel MessageLabel;
	public UILabel TitleLabel;

	private ButtonParam[] buttonParams;

	private const int buttonMax = 3;

	/// <summary>
	/// Original local positions captured in Awake, so Initialize always rearranges buttons relative
	/// to the prefab layout.
	/// </summary>
	private Vector3[] buttonPositions = new Vector3[buttonMax];

	/// <summary>
	/// True only while this panel holds the Alert pause it started. It is reset before resuming, so
	/// Close followed by OnDestroy resumes once.
	/// </summary>
	private bool newPause;

	public struct ButtonParam {
		public string ButtonText;
		public GameObject MethodObject;
		public string MethodName;
		public bool	IsClose;
		public AtlasImage ButtonImage;

		public ButtonParam(string buttonText, GameObject methodObject = null, string methodName = null, bool isClose = true, AtlasImage image = AtlasImage.button_foot_green) {
			this.ButtonText = buttonText;
			this.MethodObject = methodObject;
			this.MethodName = methodName;
			this.IsClose = isClose;
			this.ButtonImage = image;
		}

		public bool IsExist { get { return !string.IsNullOrEmpty(this.ButtonText); } }

		/// <summary>
		/// Uses Unity's GameObject.SendMessage, so the method is found by name on the target's
		/// components, private ones included. Nothing is sent when either the object or the name is
		/// null.
		/// </summary>
		public void SendMessage() {
			if(this.MethodObject != null && this.MethodName != null) {
				this.MethodObject.SendMessage(this.MethodName);
			}
		}
	}

	private void sendButtonMessage(int ofs) {
		if(this.buttonParams.Length > ofs) {
			this.buttonParams[ofs].SendMessage();
		}
	}

	/// <summary>
	/// An index past the params counts as a closing button and sendButtonMessage skips it, so a
	/// click there only closes the panel.
	/// </summary>
	private bool isCloseButton(int ofs) {
		if(this.buttonParams.Length > ofs) {
			return this.buttonParams[ofs].IsClose;
		}

		return true;
	}

	void Awake() {
		for(int i = 0 ; i < this.Buttons.Length ; ++i) {
			this.buttonPositions[i] = this.Buttons[i] != null ? this.Buttons[i].transform.localPosition : Vector3.zero;
		}
	}

	public void Initialize(string messageText, ButtonParam[] buttonParams, string titleText = null, bool kinsoku = true) {

		base.initialize();

		this.buttonParams = buttonParams;

		if(this.MessageLabel != null) {
			if(kinsoku) {
				// Text is wrapped in the default color tag and closed with "[-]". The kinsoku flag
				// selects GetKinsokuText line-breaking.
				this.MessageLabel.text = GetKinsokuText(this.MessageLabel, AbstractRoot.DefaultTextColorHex + messageText + "[-]");
			}
			else {
				this.MessageLabel.text = AbstractRoot.DefaultTextColorHex + messageText + "[-]";
			}
		}
		if(this.TitleLabel != null) {
			if(!string.IsNullOrEmpty(titleText)) {
				this.TitleLabel.text = AbstractRoot.TitleTextColorHex + titleText + "[-]";
			}
			else {
				this.TitleLabel.text = null;
			}
		}

		int buttonCount = buttonParams.Length;
		for(int i = 0; i < this.Buttons.Length ; ++i) {
			if(this.Buttons[i] != null) {
				if(i < buttonCount) {
					this.Buttons[i].gameObject.SetActive(true);

					{
						UIButton button = this.Buttons[i].GetComponent<UIButton>();

						if(button != null) {
							button.normalSprite = buttonParams[i].ButtonImage.GetName();
						}
					}

					UILabel label = this.Buttons[i].GetComponentInChildren<UILabel>();
					
					if(label != null) {
						label.text = buttonParams[i].ButtonText;
					}

					// With two params, the first button moves to the third slot's position and the
					// second keeps its own, so buttons 0 and 1 sit at positions 2 and 1. With one
					// or three params, each button keeps its slot.
					if(this.Buttons.Length > 2) {

						if(buttonCount == 2 && i == 0) {
							this.Buttons[i].transform.localPosition = this.buttonPositions[2];
						}
						else {
							this.Buttons[i].transform.localPosition = this.buttonPositions[i];
						}
					}
				}
				else {
					this.Buttons[i].gameObject.SetActive(false);
				}
			}
		}

		// If the world is already paused, this alert leaves that pause alone and will not resume
		// it.
		this.newPause = !WorldData.IsPauseWorld;
		if(this.newPause) {
			WorldData.PauseAllAnimals(WorldData.PauseMode.Alert);
		}
	}

	public void Button1Click() {
		// Close runs before the button's method is sent.
		if(this.isCloseButton(0)) {
			this.Close();
		}
		this.sendButtonMessage(0);
	}

	public void Button2Click() {
		if(this.isCloseButton(1)) {
			this.Close();
		}
		this.sendButtonMessage(1);
	}

	public void Button3Click() {
		if(this.isCloseButton(2)) {
			this.Close();
		}
		this.sendButtonMessage(2);
	}

	public override void Close() {
		if(this.newPause) {
			this.newPause = false;
			WorldData.ResumeAllAnimals(WorldData.PauseMode.Alert);
		}

		base.Close();
	}

	void OnDestroy() {
		// Runs when the panel is destroyed without Close having resumed the pause. It resumes the
		// pause and fires closeDelegate once, unless the panel is already marked closed.
		if(this.newPause) {
			this.newPause = false;
			WorldData.ResumeAllAnimals(WorldData.PauseMode.Alert);

			if(!this.isClosed) {
				if(this.closeDelegate != null) {
					this.closeDelegate();
					this.closeDelegate = null;
				}
				this.isClosed = true;
			}
		}
	}
}
