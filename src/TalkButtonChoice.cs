/*
 * Runs one talk-choice button. ChangeInfo stores a choice id and its message and shows the title
 * on the child "Label" that Awake looks up. A click sends the id and message to the panel passed
 * to Initialize, so Initialize must run before any click.
 */
using UnityEngine;

/// <summary>
/// 会話時の選択肢
/// </summary>
[RequireComponent(typeof(UIButton))]
public class TalkButtonChoice : AbstractWidget {
	public int Choice {		//ダイアログ・メッセージID
		get {
			return choice;
		}
	}
	int choice = 0;

	private string title {
		get {
			return label.text;
		}
		set {
			label.text = value;
		}
	}
	UILabel label;

	public string Message {		//メッセージ(TalkLogに乗せる。表記を合わせる意味で分けてあります)
		get {
			return message;
		}
	}
	string message;
	
	TalkPanel talkPanel = null;		//呼び出し元のパネル
	
	void Awake() {
		label = transform.Find("Label").GetComponent<UILabel>();
	}

	// コールバック用に呼び出し元を登録するだけ
	public void Initialize(TalkPanel talkPanel) {
		this.talkPanel = talkPanel;
	}

	public void SetEnabled(bool isEnable) {
		NGUIUtility.UIButtonSetEnabled(GetComponent<UIButton>(), isEnable);
	}

	//選択された(ボタン：onClick)
	public void OnClick() {
		talkPanel.SelectChoice(choice, message);
	}

	// 会話選択肢が見つかったら、呼ばれる。
	public void ChangeInfo(int choice, string title, string message) {
		this.choice = choice;
		this.title = title;
		this.message = message;

		// An empty title falls back to the message, so the button then shows the message itself.
		if (string.IsNullOrEmpty(this.title)) {
			this.title = this.message;
		}

		this.gameObject.SetActive(! (this.title == null));
		if (this.gameObject.activeSelf) {
			SetEnabled(true);
		}
	}
}
