/*
 * Shows one achievement in a popup panel. Initialize pauses the animals in mission mode, records
 * the kind and passes it to the required AchievementInfoDrawer on the same object, and Start plays
 * the clear sound. Close resumes the animals. For the marriage achievement, the close button first
 * opens a yes/no alert, and either answer ends in Close.
 */
using UnityEngine;

/// <summary>
/// 実績獲得パネル
/// </summary>
[RequireComponent(typeof(AchievementInfoDrawer))]
public class AchievementGetPanel : AbstractPanel
{
    #region プロパティ
    private AchievementData.Kind kind = AchievementData.Kind.None;
    public AchievementData.Kind Kind { get { return kind; } }
    #endregion

    /// <summary>
    /// Use this for initialization.
    /// </summary>
    private void Start()
    {
        playSE("se_missionclear");
    }

	/// <summary>
	/// Call this before the panel is used. The pause taken here is released only in Close, so every
	/// way out of the panel has to end in Close.
	/// </summary>
	public void Initialize(AchievementData.Kind kind, AbstractPanel.CloseDelegate closeDelegate = null)
	{
        base.initialize();

        WorldData.PauseAllAnimals(WorldData.PauseMode.Mission);

        this.kind = kind;
        this.closeDelegate = closeDelegate;

        AchievementInfoDrawer drawer = GetComponent<AchievementInfoDrawer>();
        if (drawer != null)
        {
            drawer.Initialize(kind);
        }
	}

    /// <summary>
    /// For Marriage the base close handling is skipped and the alert takes over. Its two buttons
    /// reach the handlers below by method name string, so renaming reviewCloseButtonClick or
    /// reviewInductionButtonClick breaks the alert.
    /// </summary>
    public override void CloseButtonClick()
    {
        if (kind == AchievementData.Kind.Marriage)
        {
            // レビュー誘導メッセージ
            Root.AddAlertPanel(AbstractRoot.AlertType.Normal,
                               SystemText.ReviewInductionMessage.GetText(),
                               new AlertPanel.ButtonParam[]{
                                                           new AlertPanel.ButtonParam(SystemText.No.GetText(), gameObject, "reviewCloseButtonClick", true, AtlasImage.button_foot_green),
                                                           new AlertPanel.ButtonParam(SystemText.Yes.GetText(), gameObject, "reviewInductionButtonClick", true, AtlasImage.button_foot_green)
                                                           },
                               SystemText.ReviewInductionTitle.GetText(),
                               true);
        }
        else
        {
            base.CloseButtonClick();
        }
    }

    private void reviewCloseButtonClick()
    {
        playSE("se_cancel");

        Close();
    }

    /// <summary>
    /// When GetURL returns null, no page is opened and no sound plays, but the panel still closes
    /// so the animals resume.
    /// </summary>
    private void reviewInductionButtonClick()
    {
        string url = GameSystem.Instance.GetURL(GameSystem.URLType.AppDownload);

        if (url != null)
        {
            Application.OpenURL(url);
            playSE("se_ok");
        }

        Close();
    }

    public override void Close()
    {
        WorldData.ResumeAllAnimals(WorldData.PauseMode.Mission);

        base.Close();
    }
}
