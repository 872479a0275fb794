/*
 * Info menu panel that pauses the animals only when no menu had them paused already, sets which
 * optional buttons are shown, and opens web, mail, guide, serial-code and board panels from its
 * buttons. It also has a debug/staff-only check that instantiates every prefab under Resources
 * "Prefab/Panel" and reports in an alert how many fail to load.
 */
using UnityEngine;

public class InfoMenuPanel : AbstractPanel 
{
    public GameObject NewMailObject = null;
	/// <summary>
	/// True only when this panel did the pausing, so Close resumes the animals only in that case
	/// and leaves an outer menu's pause alone.
	/// </summary>
	private bool isMenuPauseStart = false;
    public GameObject SerialCodeInput = null; // シリアルコード入力用
    public GameObject CheckBrokenPanelButton = null;

    public GameObject CollaborationButton;

    /// <summary>
    /// True in debug mode or for a staff account; it sets the check button's visibility and is
    /// checked again on click.
    /// </summary>
    private bool isActiveCheckBrokenPanelButton {
        get {
            return (GameSystem.Instance.IsDebugMode || WorldData.IsAccountStaff);
        }
    }

    public void Initialize()
	{
        if (!WorldData.IsMenu) {
            WorldData.PauseAllAnimals(WorldData.PauseMode.Menu);
			isMenuPauseStart = true;
		}
        
        addCommonParts(SystemTextExt.GetText(SystemText.TitleInfoMenu), true, true);

		base.initialize();

        refleshNewMail();

        // The serial-code entry is hidden while the account is pending; its click handler repeats
        // the same check.
        if (SerialCodeInput != null) SerialCodeInput.SetActive(!WorldData.IsPending);

        // #ED 余計なボタンを消すように
        if (CollaborationButton != null) {
            // Hidden while pending; otherwise shown only when the button carries a
            // CollaborationLanguage component that reports IsEnable, and hidden if that component
            // is absent.
            bool active = false;
            if (WorldData.IsPending) { //初期化中なら非表示
                active = false;
            } else {
                CollaborationLanguage cl = CollaborationButton.GetComponent<CollaborationLanguage>();
                if (cl != null) active = cl.IsEnable;
            }

            CollaborationButton.SetActive(active);
        }

        if (CheckBrokenPanelButton != null) {
			CheckBrokenPanelButton.SetActive(isActiveCheckBrokenPanelButton);
		}
    }

    private void showAdsFinished()
    {        
    }

    private void showAdsAborted()
    {
    }

    private void refleshNewMail()
    {
		if (NewMailObject != null) {
            // The new-mail badge follows User.IsUnreadMail; it is refreshed here at startup and
            // again when the gift box closes.
            NewMailObject.SetActive(User.IsUnreadMail());
		}
    }
	
	public override void /* virtual */ Close()
    {
		if (isMenuPauseStart) {
			WorldData.ResumeAllAnimals(WorldData.PauseMode.Menu);
		}
		
		base.Close ();
    }

    public void WhatsNewButtonClick()
    {
        Root.AddWebPanel(GameSystem.URLType.WhatsNew);
        playSE("se_ok");
    }

    public void GiftBoxButtonClick()
    {
		// giftBoxClosed refreshes the badge, so mail read inside the gift box clears it.
		Root.AddMailPanel(giftBoxClosed);
        playSE("se_ok");
    }
    
    private void giftBoxClosed()
    {
        refleshNewMail();
    }

    public void ContactButtonClick()
    {
        Root.AddWebPanel(GameSystem.URLType.Contact);
        playSE("se_ok");
    }
    
    public void GuideButtonClick()
    {
        Root.AddGuideListPanel();
        playSE("se_ok");
    }

    public void SerialCodeInputButtonClick()
    {
        // #ED アカウント登録前に課金すると出来てしまいます。
        if (!WorldData.IsPending) {
            Root.AddSerialCodeInputPanel();
            playSE("se_ok");
        }       
    }

    public void BoardMenuOpenButtonClick()
    {
        Root.AddBoardMenuPanel();
        playSE("se_ok");
    }

    // Errorチェック用
    public void CheckBrokenPanelButtonClick()
    {
        // Ignored while a loading panel is already up, so repeated taps cannot start a second
        // scan.
        if (isActiveCheckBrokenPanelButton && !isNowLoading) {
            addNowLoadingPanel();
            // Deferred through Invoke so the loading panel added just above can appear before the
            // scan runs.
            Invoke("checkBrokenPanel", 0.01f);
        }
    }

    // 壊れているprefabを調べる
    private void checkBrokenPanel()
    {
        int broken = 0;
        string brokenList = string.Empty;

        // Loads every asset under the folder; null entries count as broken with no name, and
        // entries whose instance is not a GameObject are counted and listed by name.
        Object[] obj = Resources.LoadAll("Prefab/Panel");
        if (obj != null) {
            foreach (Object i in obj) {
                if (i == null) {
                    broken ++;
                } else {
                    GameObject prefab = Instantiate(i) as GameObject;
                    if (prefab != null) {
                        // Each successful instance is destroyed at once; it exists only to prove
                        // that the prefab loads.
                        Destroy(prefab);
                    } else {
                        broken ++;
                        if (!string.IsNullOrEmpty(brokenList)) brokenList += ",";
                        brokenList += i.name;
                    }
                }
            }
        }

        // Reports the total, the broken count and the comma-joined names, for example 40 total, 2
        // broken, "PanelA,PanelB".
        string text = string.Format("{0}個のパネルのうち{1}個のパネルが壊れていました\n{2}", obj.Length, broken, brokenList);

		Root.AddAlertPanel(AbstractRoot.AlertType.Large, text, new AlertPanel.ButtonParam("OK"));
        // The loading panel is removed only after the result alert has been added.
        removeNowLoadingPanel();
    }
}
