/*
 * Base for UI screens built on a UIPanel. initialize offsets every child panel's depth by a base
 * depth from Root, puts toggles into a group derived from that depth, adds a mask collider, and
 * shows debug-only and Japanese-only objects. Update runs a fade state machine that moves
 * panel.alpha and then calls a one-shot finish callback. Other members manage the header and
 * footer parts, one child panel at a time, the now-loading overlay, and Close, which calls
 * closeDelegate, removes the panel from Root and destroys it. Button and virtual-joystick
 * availability are derived from the fade, mask, loading and child-panel state.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Unity adds a UIPanel whenever this component is added, which the panel getter relies on.
/// </summary>
[RequireComponent(typeof(UIPanel))]
public abstract class AbstractPanel : AbstractWidget {

	/// <summary>
	/// 日本語表示時のみ表示するオブジェクト
	/// </summary>
	public GameObject[] JapaneseObjects;
	/// <summary>
	/// デバッグモード
	/// </summary>
	public GameObject[] DebugObjects;
	/// <summary>
	/// 共通部品
	/// </summary>
	protected GameObject commonParts;
	/// <summary>
	/// マスクコライダー
	/// </summary>
	protected GameObject maskCollider;

	/// <summary>
	/// 暗転処理タイプ
	/// </summary>
	public enum FadeType {
		None,
		FadeOut,
		FadeIn,
	}
	
	/// <summary>
	/// 暗転完了時デリゲート
	/// </summary>
	public delegate void FadeFinishDelegate();
	
	// 終了デリゲート
    public delegate void CloseDelegate();
	
    protected GameObject childPanel;
    private FadeType	currentFade = FadeType.None;
	protected FadeFinishDelegate fadeOutFinishDelegate = null;
	protected FadeFinishDelegate fadeInFinishDelegate = null;
	private float fadeDuration = 0.0f;
	private float endDelay = 0.0f;
	
	protected CloseDelegate closeDelegate	= null;
	protected bool isClosed					= false;
	
	/// <summary>
	/// A value of -1 means the depth offset has not been applied yet.
	/// </summary>
	private int baseDepth = -1;
	
	private ToggleController _toggleController = null;

	protected AbstractPanel() {}
	
	protected UIPanel panel {
		get {
			return GetComponent<UIPanel>();
		}
	}

	public UIPanel Panel {
		get { return panel; }
	}

	public bool PanelEnabled {
		get { return panel.enabled; }
		set { setPanelEnabled(value); }
	}

	protected virtual void setPanelEnabled(bool enabled) {
		panel.enabled = enabled;
	}

	/// <summary>
	/// For example, a baseDepth of 30 gives 3. An uninitialized panel also gives 0.
	/// </summary>
	protected int panelNo {
		get {
			if(IsInitializedDepth) {
				return baseDepth / 10;
			}
			else {
				return 0;
			}
		}
	}

	/// <summary>
	/// 子 Panel の depth の最大値を返す
	/// </summary>
	public int MaxDepth {
		// Without includeInactive, only active panels are scanned, this panel included. The result
		// never drops below 0.
		get {
			int result = 0;
			UIPanel[] panels = GetComponentsInChildren<UIPanel>();
			foreach(UIPanel panel in panels) {
				if(result < panel.depth) {
					result = panel.depth;
				}
			}
			return result;
		}
	}
	
	void Update() {
		updateFade();
	}
	
	/// <summary>
	/// 初期化
	/// </summary>
	virtual protected void initialize() {
		// Depth comes first because initializeToggle reads panelNo, which is derived from
		// baseDepth.
		initializeDepth();
		initializeToggle();
		addMaskCollider();
		
		// デバッグモードオブジェクトの表示状態更新
		if(DebugObjects != null) {
			// Debug objects stay hidden when there is no GameSystem instance.
			bool debugModeActive = GameSystem.Instance != null ? GameSystem.Instance.IsDebugMode : false;
			foreach(GameObject obj in DebugObjects) {
				if(obj != null) {
					obj.SetActive(debugModeActive);
				}
			}
		}

		// 日本語表示オブジェクトの表示状態更新
		if(JapaneseObjects != null) {
			bool japaneseActive = LanguageSettings.IsJapanese;
			foreach(GameObject obj in JapaneseObjects) {
				if(obj != null) {
					obj.SetActive(japaneseActive);
				}
			}
		}
	}

	virtual protected void addMaskCollider() {
		addMaskColliderWhite();
	}
	
	public int BaseDepth {
		get { return baseDepth; }
	}

	public bool IsInitializedDepth {
		get { return baseDepth != -1; }
		// Setting true stores 0, which marks the panel as initialized with no offset. Setting
		// false stores -1, so the next initializeDepth asks Root again and adds the new offset.
		set { baseDepth = value ? 0 : -1; }
	}

	protected void initializeDepth() {
		if(!IsInitializedDepth) {
			baseDepth = Root.GetBaseDepth(this);
			// Inactive child panels are included. The guard above keeps the offset from being
			// added twice.
			UIPanel[] panels = GetComponentsInChildren<UIPanel>(true);
			foreach(UIPanel panel in panels) {
				panel.depth += baseDepth;
			}
		}
	}
	
	/// <summary>
	/// ヘッダーとフッターの追加
	/// </summary>
	/// <param name="title">Title.</param>
	/// <param name="enableFooter">If set to <c>true</c> enable footer.</param>
	protected void addCommonParts(string title = null, bool enableBackGround = true, bool enableFooter = true) {
		// Only the first call loads the parts; later calls just pass the title through to
		// setHeaderTitle.
		if(commonParts == null) {
			GameObject obj = ResourceLoad.Widget("CommonParts");
			if(obj != null) {
				obj.transform.parent = transform;
				obj.transform.localScale = Vector3.one;
				
				commonParts = obj;

				if(title != null) {
					setHeaderTitle(title);
				}
				else {
					// A null title removes the Header child entirely.
					Transform formTransform = UnityUtility.FindChild(commonParts.transform, "Header", false);
					if(formTransform != null) {
						GameObject.Destroy(formTransform.gameObject);
					}
				}
				if(!enableBackGround) {
					Transform footerTransform = UnityUtility.FindChild(commonParts.transform, "BackGround", false);
					if(footerTransform != null) {
						GameObject.Destroy(footerTransform.gameObject);
					}
				}
				if(!enableFooter) {
					Transform footerTransform = UnityUtility.FindChild(commonParts.transform, "Footer", false);
					if(footerTransform != null) {
						GameObject.Destroy(footerTransform.gameObject);
					}
				}
			}
		}
		else {
			setHeaderTitle(title);
		}
	}
	
	/// <summary>
	/// ヘッダータイトル設定
	/// </summary>
	/// <param name="title">Title.</param>
	protected void setHeaderTitle(string title) {
		if(commonParts != null) {
			Transform titleLabelTransform = UnityUtility.FindChild(commonParts.transform, "TitleLabel", false);
			UILabel label = titleLabelTransform != null ? titleLabelTransform.GetComponent<UILabel>() : null;
			if(label != null) {
				label.text = title;
			}
		}
	}
	
	/// <summary>
	/// マスクコライダーの追加
	/// </summary>
	/// <param name="color">Color.</param>
	/// <param name="onClick">On click.</param>
	protected void addMaskCollider(Color color, EventDelegate.Callback onClick = null) {
		if(maskCollider == null) {
			// An existing "MaskCollider" child is reused as it is, without the color or onClick
			// being applied.
			Transform foundTransform = transform.Find("MaskCollider");
			if(foundTransform != null) {
				maskCollider = foundTransform.gameObject;
				return;
			}
			GameObject prefab = ResourceLoad.Widget("MaskCollider");
			if(prefab != null) {
				// The loaded object is parented under this panel, and its button colors are set to
				// the given color.
				prefab.transform.parent = transform;
				prefab.transform.localScale = Vector3.one;
				NGUIUtility.UIButtonChangeColor(prefab, color, true);
				if(onClick != null) {
					UIButton button = prefab.GetComponent<UIButton>();
					if(button != null) {
						EventDelegate.Add(button.onClick, onClick);
					}
				}
				maskCollider = prefab;
			}
		}
	}

	/// <summary>
	/// 黒色マスクコライダーの追加
	/// </summary>
	/// <param name="onClick">On click.</param>
	protected void addMaskColliderBlack(EventDelegate.Callback onClick = null) {
		addMaskCollider(UnityUtility.MakeColor(0, 0, 0, 127), onClick);
	}

	/// <summary>
	/// 白色マスクコライダーの追加
	/// </summary>
	/// <param name="onClick">On click.</param>
	protected void addMaskColliderWhite(EventDelegate.Callback onClick = null) {
		addMaskCollider(UnityUtility.MakeColor(255, 255, 255, 167), onClick);
	}

	/// <summary>
	/// 透明マスクコライダーの追加
	/// </summary>
	/// <param name="onClick">On click.</param>
	protected void addMaskColliderClear(EventDelegate.Callback onClick = null) {
		addMaskCollider(UnityUtility.MakeColor(0, 0, 0, 1), onClick);
	}

	/// <summary>
	/// マスクコライダーの削除
	/// </summary>
	public void RemoveMaskCollider() {
		if(maskCollider != null) {
			Destroy(maskCollider);
			maskCollider = null;
		}
	}
	
	/// <summary>
	/// マスクコライダーの色を取得
	/// </summary>
	/// <returns>The mask collider color.</returns>
	public Color GetMaskColliderColor() {
		if(maskCollider != null) {
			UIButton button = maskCollider.GetComponent<UIButton>();
			if(button != null) {
				return button.defaultColor;
			}
		}
		// Color.clear is returned when there is no mask collider or no UIButton on it.
		return Color.clear;
	}

	/// <summary>
	/// マスクコライダーの色を更新
	/// </summary>
	public void SetMaskColliderColor(Color color) {
		if(maskCollider != null) {
			NGUIUtility.UIButtonChangeColor(maskCollider, color, true);
		}
	}

	/// <summary>
	/// マスクコライダーの制御
	/// </summary>
	public void SetMaskColliderEnabled(bool enabled) {
		if(maskCollider != null && maskCollider.GetComponent<Collider>() != null) {
			maskCollider.GetComponent<Collider>().enabled = enabled;
		}
	}
	
	/// <summary>
	/// マスクコライダーの有効化状態取得
	/// </summary>
	/// <returns><c>true</c> if this instance is mask collider enabled; otherwise, <c>false</c>.</returns>
	public bool isMaskColliderEnabled {
		get {
			if(maskCollider != null && maskCollider.GetComponent<Collider>() != null) {
				return maskCollider.GetComponent<Collider>().enabled;
			}
			return false;
		}
	}
	

	public GameObject ChildPanel {
		get { return childPanel; }
		set { setChildPanel(value); }
	}

	/// <summary>
	/// 子パネルセット
	/// </summary>
	/// <param name="panel">Panel.</param>
	virtual protected void setChildPanel(GameObject panel) {
		childPanel = panel;
	}
	
	/// <summary>
	/// プロファイルパネルを開く
	/// </summary>
	/// <param name="data">Data.</param>
	protected void openProfilePanel(AnimalData data) {
		// A profile opens only when no child panel is open. profilePanelClosed then clears the
		// slot, so another can open.
		if(data != null && ChildPanel == null) {
			ChildPanel = Root.AddProfilePanel(data, profilePanelClosed, null);
		}
	}
	
	/// <summary>
	/// プロファイルパネルが閉じた
	/// </summary>
	virtual protected void profilePanelClosed() {
		ChildPanel = null;
	}
	
	protected bool isNowLoading {
		get { return Root.IsNowLoadingPanel; }
	}

	protected void addNowLoadingPanel(Color color, Vector3 iconPosition) {
		Root.AddNowLoadingPanel(color, iconPosition);
		// Automatic now-loading is turned off while a manually added overlay is shown;
		// removeNowLoadingPanel turns it back on.
		Root.AutoNowLoading = false;
	}

	protected void addNowLoadingPanel() {
		Root.AddNowLoadingPanel();
		Root.AutoNowLoading = false;
	}

	public void removeNowLoadingPanel() {
		Root.RemoveNowLoadingPanel();
		Root.AutoNowLoading = true;
	}

	/// <summary>
	/// 現在のフェードの状態
	/// </summary>
	public FadeType CurrentFade {
		get { return currentFade; }
	}
	
	/// <summary>
	/// 暗転処理中か
	/// </summary>
	/// <value><c>true</c> if this instance is fade; otherwise, <c>false</c>.</value>
	public bool IsFade {
		get { return currentFade != FadeType.None; }
	}
	
	/// <summary>
	/// 暗転処理更新
	/// </summary>
	protected void updateFade() {
		if(currentFade != FadeType.None) {
			switch(currentFade) {
			case FadeType.FadeOut:
				// Alpha falls by deltaTime / fadeDuration, so a duration of 0.5 takes 0.5 s to go
				// from 1 to 0. Alpha is then held at 0 while endDelay counts down to zero.
				panel.alpha -= Time.deltaTime * (1.0f / fadeDuration);
				if(panel.alpha <= 0.0f) {
					// 暗転完了
					panel.alpha = 0.0f;
					if(endDelay > 0) {
						endDelay -= Time.deltaTime;
					}
					if(endDelay <= 0) {
						fadeFinished();
					}
				}
				break;
			case FadeType.FadeIn:
				panel.alpha += Time.deltaTime * (1.0f / fadeDuration);
				if(panel.alpha >= 1.0f) {
					// フェードイン完了
					panel.alpha = 1.0f;
					if(endDelay > 0) {
						endDelay -= Time.deltaTime;
					}
					if(endDelay <= 0) {
						fadeFinished();
					}
				}
				break;
			}
		}
	}
	
	/// <summary>
	/// フェードアウト
	/// </summary>
	/// <param name="duration">Duration.</param>
	/// <param name="finishDelegate">Finish delegate.</param>
	public void FadeOut(FadeFinishDelegate fadeOutFinishDelegate, float duration, float endDelay = 0.0f) {
		// The call is ignored, without calling the delegate, when a fade is already running or
		// when duration is not positive, which also keeps fadeDuration from being 0 in updateFade.
		if(currentFade == FadeType.None && duration > 0.0f) {
			panel.alpha		= 1.0f;
			fadeDuration	= duration;
			this.endDelay	= endDelay;
			currentFade		= FadeType.FadeOut;
			this.fadeOutFinishDelegate	= fadeOutFinishDelegate;
		}
	}
	
	/// <summary>
	/// フェードイン
	/// </summary>
	/// <param name="duration">Duration.</param>
	/// <param name="finishDelegate">Finish delegate.</param>
	public void FadeIn(FadeFinishDelegate fadeInFinishDelegate, float duration, float endDelay = 0.0f) {
		if(currentFade == FadeType.None && duration > 0.0f) {
			panel.alpha		= 0.0f;
			fadeDuration	= duration;
			this.endDelay	= endDelay;
			currentFade		= FadeType.FadeIn;
			this.fadeInFinishDelegate	= fadeInFinishDelegate;
		}
	}
	
	/// <summary>
	/// フェード処理が終わった
	/// </summary>
	private void fadeFinished() {
		FadeType beforeFade = currentFade;
		// The state is cleared before the callback runs, so the callback can start another fade.
		currentFade = FadeType.None;
		endDelay = 0;
		switch(beforeFade) {
		case FadeType.FadeOut:
			if(fadeOutFinishDelegate != null) {
				// The delegate is copied and the field cleared before the call, so each finish
				// callback runs at most once.
				FadeFinishDelegate finishDelegate = fadeOutFinishDelegate;
				fadeOutFinishDelegate = null;
				finishDelegate();
			}
			break;
		case FadeType.FadeIn:
			if(fadeInFinishDelegate != null) {
				FadeFinishDelegate finishDelegate = fadeInFinishDelegate;
				// The field is cleared before the call, so a new FadeIn delegate that the callback
				// itself sets is kept.
				fadeInFinishDelegate = null;
				finishDelegate();
			}
			break;
		}
	}
	
	/// <summary>
	/// 強制的にフェード処理を抜ける時に使う
	/// </summary>
	public void ResetFade() {
		// Alpha is left where it stopped, and the pending callbacks are dropped without being
		// called.
		currentFade = FadeType.None;
		endDelay = 0;
		fadeOutFinishDelegate = null;
		fadeInFinishDelegate = null;
	}
	
	/// <summary>
	/// クローズデリゲート参照取得（クリア用）
	/// </summary>
	public CloseDelegate CloseDelegateRef {
		get {
			return closeDelegate;
		}
	}
	
	protected virtual bool isDestroy {
		get { return true; }
	}

	/// <summary>
	/// 終了デリゲートセット
	/// </summary>
	/// <param name="closeDelegate">Close delegate.</param>
	public void SetCloseDelegate(CloseDelegate closeDelegate) {
		this.closeDelegate = closeDelegate;
	}
	
	/// <summary>
	/// 閉じる
	/// </summary>
	public virtual void Close() {
		// A second call does nothing. When isDestroy is overridden to false, the object survives
		// but stays marked as closed.
		if(!isClosed){
			isClosed = true;
			if (closeDelegate != null) {
				// The delegate runs before Root.RemovePanel and is cleared afterwards.
				closeDelegate();
				closeDelegate = null;
			}
			Root.RemovePanel(gameObject);
			isClosed = true;
			if(isDestroy) {
				GameObject.Destroy(gameObject);
			}
		}
	}
	
	/// <summary>
	/// 何かパネルが表示中なら閉じる
	/// </summary>
	public void CloseAll() {
		List<AbstractPanel> panels = Root.FindPanels<AbstractPanel>();
		// This walks from the last panel Root returns down to index 1, so the panel at index 0 is
		// not closed.
		for(int i = (panels.Count - 1); i > 0; i--) {
			AbstractPanel panel = panels[i];
			if(panel != null) {
				panel.Close();
			}
		}
	}

	/// <summary>
	/// 閉じるボタンクリック
	/// </summary>
	public virtual void CloseButtonClick() {
		playSE("se_cancel");
		Close();
	}

	protected ToggleController toggleController {
		get {
			if(_toggleController == null) {
				_toggleController = GetComponent<ToggleController>();
			}
			return _toggleController;
		}
	}

	protected void initializeToggle() {
		if(toggleController != null) {
			foreach(UIToggle toggle in toggleController.Toggles) {
				if(toggle != null) {
					// Every toggle in this panel shares the group panelNo, so panels whose
					// baseDepth / 10 differs get separate groups.
					toggle.group = panelNo;
				}
			}
		}
	}

	override protected bool isEnableButtons {
		get {
			// Buttons are disabled for as long as a fade is running.
			if(base.isEnableButtons && !IsFade) {
				return true;
			}
			return false;
		}
	}
	
	public bool IsEnableButtons {
		get { return isEnableButtons; }
	}

	/// <summary>
	/// 仮想ジョイスティックが有効か
	/// </summary>
	/// <value><c>true</c> if this instance is enable virtual joystick; otherwise, <c>false</c>.</value>
	public bool IsEnableVirtualJoystick {
		get { 
			// The joystick works only when there is no fade, no enabled mask collider, no
			// now-loading overlay and no child panel.
			if(!IsFade && !isMaskColliderEnabled && !isNowLoading && ChildPanel == null) {
				return true;
			}
			return false;
		}
	}
}
