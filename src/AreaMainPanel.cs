/*
 * Drives the area's main screen: on Initialize it hides its template and overlay widgets, then
 * clones name plates from a hidden template on demand and routes each speech line to the plate
 * whose AnimalId matches. It also shows short notices one at a time from a queue and switches the
 * fade overlay on and off. Update runs every frame to advance the fade and the notice queue. Every
 * menu handler first checks isEnableButtons, which also turns false while the world is paused, and
 * then asks the owning AreaRoot to open the matching panel.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 町のメイン画面. 名前プレート, 吹き出し, 小さな通知, 暗転と各メニューのボタン.
/// </summary>
public class AreaMainPanel : AbstractPanel {

	/// <summary>
	/// 小さな通知の表示秒数
	/// </summary>
	private const float microAlertTime = 2.0f;

	/// <summary>
	/// プレイヤーの名前プレート(AreaController がプレイヤー生成時に初期化する)
	/// </summary>
	public PlayerNamePlateCell PlayerNamePlate;
	/// <summary>
	/// 名前プレートのテンプレート
	/// </summary>
	public NamePlateCell NamePlateTemplate;
	/// <summary>
	/// 小さな通知
	/// </summary>
	public UILabel MicroAlertLabel;
	/// <summary>
	/// 簡易プロフィール
	/// </summary>
	public GameObject SimpleProfile;
	/// <summary>
	/// 暗転
	/// </summary>
	public FadePanel FadePanel;
	/// <summary>
	/// ブーストの残り
	/// </summary>
	public BoostBar BoostBar;
	/// <summary>
	/// 日時
	/// </summary>
	public DateTimeDrawer DateTimeDrawer;
	/// <summary>
	/// ミッション一覧ボタン
	/// </summary>
	public UIButton MissionButton;
	/// <summary>
	/// 期間限定イベントの移動先ボタン
	/// </summary>
	public UIButton LimitedEventButton;

	/// <summary>
	/// Clones made by AddNamePlateCell; the player's plate is never in this list. Entries whose
	/// objects were destroyed elsewhere compare equal to null and are pruned before each search.
	/// </summary>
	private List<NamePlateCell> namePlates = new List<NamePlateCell>();

	/// <summary>
	/// Pending notices, shown first-in first-out and one at a time.
	/// </summary>
	private Queue<string> microAlerts = new Queue<string>();
	/// <summary>
	/// Seconds left for the notice on screen; a value above zero means the label is showing.
	/// </summary>
	private float microAlertTimer = 0f;

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize() {
		initialize();

		// The player plate and the template start hidden, so only clones of the template ever
		// appear on screen.
		if(PlayerNamePlate != null) {
			PlayerNamePlate.gameObject.SetActive(false);
		}
		if(NamePlateTemplate != null) {
			NamePlateTemplate.gameObject.SetActive(false);
		}
		if(MicroAlertLabel != null) {
			MicroAlertLabel.gameObject.SetActive(false);
		}
		HideSimpleProfile();
		// The overlay is prepared black and left inactive; StartFadeOut and StartFadeIn activate
		// it again before fading.
		if(FadePanel != null) {
			FadePanel.Initialize(Color.black);
			FadePanel.gameObject.SetActive(false);
		}
		// Sets the limited-event button once here; RefleshButton must be called again whenever the
		// event record can change.
		RefleshButton();
	}

	protected override void addMaskCollider() {
		// 画面の奥はタッチさせる
	}

	protected override bool isEnableButtons {
		// Buttons also stop responding while WorldData.IsPauseWorld is true, on top of the base
		// rule.
		get { return base.isEnableButtons && !WorldData.IsPauseWorld; }
	}

	void Update() {
		updateFade();
		updateMicroAlert();
	}

	//------------------------------------------------------------------------------------------
	// 名前プレート
	//------------------------------------------------------------------------------------------

	public NamePlateCell AddNamePlateCell(AnimalData data) {
		// An existing plate for the same data is reused, so calling twice yields one plate
		// initialized twice. Returns null when no plate matches and there is no template.
		NamePlateCell cell = FindNamePlate(data);
		if(cell == null && NamePlateTemplate != null) {
			GameObject obj = Instantiate(NamePlateTemplate.gameObject) as GameObject;
			// The clone is placed beside the template. Assigning transform.parent keeps the world
			// scale, so the local scale is reset to one afterwards.
			obj.transform.parent = NamePlateTemplate.transform.parent;
			obj.transform.localScale = Vector3.one;
			obj.SetActive(true);
			cell = obj.GetComponent<NamePlateCell>();
			namePlates.Add(cell);
		}
		if(cell != null) {
			cell.Initialize(data);
		}
		return cell;
	}

	public void RemoveNamePlateCell(NamePlateCell cell) {
		// Only plates held in this list are destroyed; any other cell, the player plate included,
		// is left alone.
		if(namePlates.Remove(cell)) {
			Destroy(cell.gameObject);
		}
	}

	public NamePlateCell FindNamePlate(AnimalData data) {
		namePlates.RemoveAll(f => f == null);
		return namePlates.Find(f => f.Data == data);
	}

	/// <summary>
	/// キャラクターの吹き出しに台詞を出す
	/// </summary>
	public void AddSpeakMessage(uint who, int talkId) {
		// The player plate is checked first by AnimalId, and on a match no other plate gets the
		// line. Otherwise the first listed plate with that AnimalId speaks, and an unknown id does
		// nothing.
		if(PlayerNamePlate != null && PlayerNamePlate.Data != null && PlayerNamePlate.Data.AnimalId == who) {
			PlayerNamePlate.AddSpeakMessage(talkId);
			return;
		}
		namePlates.RemoveAll(f => f == null);
		NamePlateCell cell = namePlates.Find(f => f.Data != null && f.Data.AnimalId == who);
		if(cell != null) {
			cell.AddSpeakMessage(talkId);
		}
	}

	public void HideSimpleProfile() {
		if(SimpleProfile != null) {
			SimpleProfile.SetActive(false);
		}
	}

	//------------------------------------------------------------------------------------------
	// 小さな通知
	//------------------------------------------------------------------------------------------

	public void ShowMicroAlert(string message) {
		// Null or empty messages are dropped, so the label never shows a blank notice.
		if(!string.IsNullOrEmpty(message)) {
			microAlerts.Enqueue(message);
		}
	}

	private void updateMicroAlert() {
		if(MicroAlertLabel == null) {
			return;
		}
		// Trace with notices A and B queued: the first frame shows A and sets the timer to 2
		// seconds. Once the timer falls to zero or below, the label is hidden and, in that same
		// frame, B is shown for another 2 seconds. With the queue empty the label stays hidden and
		// the timer stays at or below zero, so later frames go straight to the queue check.
		if(microAlertTimer > 0f) {
			microAlertTimer -= Time.deltaTime;
			if(microAlertTimer > 0f) {
				return;
			}
			MicroAlertLabel.gameObject.SetActive(false);
		}
		if(microAlerts.Count > 0) {
			MicroAlertLabel.text = microAlerts.Dequeue();
			MicroAlertLabel.gameObject.SetActive(true);
			microAlertTimer = microAlertTime;
		}
	}

	//------------------------------------------------------------------------------------------
	// 演出
	//------------------------------------------------------------------------------------------

	public void StartBoostAnimation() {
		if(BoostBar != null) {
			// ResetToBeginning before PlayForward restarts the scale pulse from its start, even if
			// a previous pulse is still playing.
			TweenScale tween = BoostBar.GetComponent<TweenScale>();
			if(tween != null) {
				tween.ResetToBeginning();
				tween.PlayForward();
			}
		}
	}

	/// <summary>
	/// ミッションボタンを光らせる
	/// </summary>
	public void StartMisisonProgressAnimation() {
		if(MissionButton != null) {
			// Restarted the same way as the boost pulse, so repeated progress flashes the button
			// again from the beginning.
			TweenColor tween = MissionButton.GetComponent<TweenColor>();
			if(tween != null) {
				tween.ResetToBeginning();
				tween.PlayForward();
			}
		}
	}

	/// <summary>
	/// 状況で変わるボタンの更新
	/// </summary>
	public void RefleshButton() {
		if(LimitedEventButton != null) {
			// Visible only while Master.GetLimitedEventRecord returns a record.
			LimitedEventButton.gameObject.SetActive(Master.GetLimitedEventRecord() != null);
		}
	}

	//------------------------------------------------------------------------------------------
	// 暗転
	//------------------------------------------------------------------------------------------

	public void ResetFadePanel() {
		if(FadePanel != null) {
			FadePanel.ResetFade();
		}
	}

	public void StartFadeOut(FadeFinishDelegate fadeFinishDelegate, float duration) {
		if(FadePanel != null) {
			// Activated first because Initialize and EndFade leave the overlay inactive.
			FadePanel.gameObject.SetActive(true);
			// 暗転パネルが現れる = 画面のフェードアウト
			FadePanel.FadeIn(fadeFinishDelegate, duration, 0f);
		}
	}

	public void StartFadeIn(FadeFinishDelegate fadeFinishDelegate, float duration) {
		if(FadePanel != null) {
			// The overlay fades away here and reveals the screen; EndFade deactivates it once the
			// caller is done.
			FadePanel.gameObject.SetActive(true);
			FadePanel.FadeOut(fadeFinishDelegate, duration, 0f);
		}
	}

	public void EndFade() {
		if(FadePanel != null) {
			FadePanel.gameObject.SetActive(false);
		}
	}

	//------------------------------------------------------------------------------------------
	// メニューボタン
	//------------------------------------------------------------------------------------------

	private AreaRoot areaRoot {
		// Explicit cast, so it throws InvalidCastException if Root is not an AreaRoot.
		get { return (AreaRoot)Root; }
	}

	public void ItemBagButtonClick() {
		if(isEnableButtons) {
			areaRoot.AddItemBagPanel();
		}
	}

	public void ProfileButtonClick() {
		if(isEnableButtons) {
			areaRoot.AddProfilePanel(playerData);
			playSE("se_ok");
		}
	}

	public void InfoMenuButtonClick() {
		if(isEnableButtons) {
			areaRoot.AddInfoMenuPanel();
			playSE("se_ok");
		}
	}

	public void ShopMenuButtonClick() {
		if(isEnableButtons) {
			areaRoot.AddShopMenuPanel();
			playSE("se_ok");
		}
	}

	public void ConfigButtonClick() {
		if(isEnableButtons) {
			areaRoot.AddConfigPanel();
			playSE("se_ok");
		}
	}

	public void FriendListButtonClick() {
		if(isEnableButtons) {
			areaRoot.AddFriendListPanel(playerData);
			playSE("se_ok");
		}
	}

	public void HumanListButtonClick() {
		if(isEnableButtons) {
			areaRoot.AddHumanListPanel(WorldData.GetHumans(), SystemText.People.GetText());
			playSE("se_ok");
		}
	}

	public void MissionListButtonClick() {
		if(isEnableButtons) {
			areaRoot.AddMissionListPanel();
			playSE("se_ok");
		}
	}

	public void AchievementListButtonClick() {
		if(isEnableButtons) {
			areaRoot.AddAchievementListPanel();
			playSE("se_ok");
		}
	}

	public void KingdomRankingButtonClick() {
		if(isEnableButtons) {
			areaRoot.AddKingdomRankingPanel(KingdomRankingPanel.Tab.Money);
			playSE("se_ok");
		}
	}

	public void DungeonAutoMoveButtonClick() {
		if(isEnableButtons) {
			areaRoot.AddDungeonAutoMoveListPanel();
			playSE("se_ok");
		}
	}

	public void LimitedEventButtonClick() {
		// The record is fetched again at click time, so an event that ended after the last
		// RefleshButton opens nothing.
		MasterLimitedEvent limitedEvent = Master.GetLimitedEventRecord();
		if(isEnableButtons && limitedEvent != null) {
			areaRoot.AddLimitedEventAutoMoveListPanel(limitedEvent);
			playSE("se_ok");
		}
	}

	/// <summary>
	/// 一日を飛ばす
	/// </summary>
	public void SkipButtonClick() {
		// The confirmation sound plays only when Skip reports success.
		if(isEnableButtons && AreaController.Instance != null) {
			if(AreaController.Instance.Skip(true)) {
				playSE("se_ok");
			}
		}
	}

	public void MigrantCharacterListButtonClick() {
		if(isEnableButtons) {
			areaRoot.AddMigrantCharacterListPanel();
			playSE("se_ok");
		}
	}

	public void MigrantPasswordInputButtonClick() {
		if(isEnableButtons) {
			areaRoot.AddMigrantPasswordInputPanel();
			playSE("se_ok");
		}
	}

	public void MigrantPasswordIssueButtonClick() {
		if(isEnableButtons) {
			areaRoot.AddMigrantPasswordIssueListPanel();
			playSE("se_ok");
		}
	}
}
