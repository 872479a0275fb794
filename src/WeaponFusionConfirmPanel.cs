/*
 * Runs the last, confirming step of weapon fusion and reads every figure from the parent
 * WeaponFusionPanel instead of keeping its own copy. Each time the panel is activated, OnEnable
 * rebuilds the weapon summary and the before/after labels. It also chooses the description text by
 * whether the tracked money stays at zero or above after the cost. Update keeps the decision
 * button enabled only while that holds. The back button returns the parent to material selection,
 * and the decision button asks the parent to fuse, which only takes effect once the parent's
 * effect finishes.
 */
using UnityEngine;

public class WeaponFusionConfirmPanel : AbstractPanel
{
    //--------------------------------------------------------------------------
    #region Variable
    //--------------------------------------------------------------------------

    /// <summary>
    /// 親パネル
    /// </summary>
    public WeaponFusionPanel ParentPanel;

    /// <summary>
    /// 選択された武器情報
    /// </summary>
    public WeaponInfoDrawer SelectedWeaponInfo;

    /// <summary>
    /// EXPラベル
    /// </summary>
    public UILabel ExpLabel;

    /// <summary>
    /// Levelラベル
    /// </summary>
    public UILabel LevelLabel;

    /// <summary>
    /// Strengthラベル
    /// </summary>
    public UILabel PowerLabel;
    /// <summary>
    /// Defenseラベル
    /// </summary>
    public UILabel DefenseLabel;

    /// <summary>
    /// Moneyラベル
    /// </summary>
    public UILabel MoneyLabel;

    /// <summary>
    /// 合成実行ボタン
    /// </summary>
    public UIButton DecisionButton;

    /// <summary>
    /// 説明ラベル
    /// </summary>
    public UILabel MessageLabel;

    #endregion

    //--------------------------------------------------------------------------
    #region Property
    //--------------------------------------------------------------------------

    /// <summary>
    /// 武器データ
    /// </summary>
    private WeaponData selectedWeapon
    {
        // Reads through to the parent on every access, so the value always follows whatever weapon
        // the base selection panel currently holds.
        get { return ParentPanel.SelectedWeapon; }
    }

    #endregion

    //--------------------------------------------------------------------------
    #region Method
    //--------------------------------------------------------------------------

    //----------------------------------------------------------
    /// <summary>
    /// Awakeイベント.
    /// </summary>
    //----------------------------------------------------------
    void Awake()
    {
        // Unity calls Awake before the first OnEnable, so the base panel setup is complete before
        // OnEnable fills any label.
        initialize();
    }

    //----------------------------------------------------------
    /// <summary>
    /// 更新処理.
    /// </summary>
    //----------------------------------------------------------
	void Update()
    {
        // Checked every frame rather than once in OnEnable, so the button follows the parent's
        // current affordability for as long as the panel is shown.
        NGUIUtility.UIButtonSetEnabled(DecisionButton, ParentPanel.IsPossibleFusion);
	}

    //----------------------------------------------------------
    /// <summary>
    /// 初期化処理.
    /// </summary>
    //----------------------------------------------------------
    void OnEnable()
    {
        //--------------------
        // 武器情報
        //--------------------
        SelectedWeaponInfo.Initialize(selectedWeapon);

        //--------------------
        // EXP
        //--------------------
        if (ExpLabel != null)
        {
            // The format receives three values: exp before fusion, exp after adding every selected
            // material, and the rarity bonus part of that gain.
            ExpLabel.text = string.Format(SystemTextExt.GetText(SystemText.WeaponFusionExpFormat), ParentPanel.BeforeExp, ParentPanel.AfterExp, ParentPanel.RarityBonusExp);
        }

        //--------------------
        // Level
        //--------------------
        if (LevelLabel != null)
        {
            LevelLabel.text = string.Format(SystemTextExt.GetText(SystemText.WeaponFusionLevelFormat), ParentPanel.BeforeLevel, ParentPanel.AfterLevel);
            // The level turns to the warning colour when the projected level equals the weapon's
            // maximum, so a capped result stands out from a normal one.
            LevelLabel.color = ParentPanel.IsAfterLevelMax ? AbstractRoot.WarningTextColor : AbstractRoot.DefaultTextColor;
        }

        //--------------------
        // Strength
        //--------------------
        if (PowerLabel != null)
        {
            PowerLabel.text = string.Format(SystemTextExt.GetText(SystemText.WeaponFusionPowerFormat), ParentPanel.BeforePower, ParentPanel.AfterPower);
        }
        //--------------------
        // Def
        //--------------------
        if (DefenseLabel != null)
        {
            DefenseLabel.text = string.Format(SystemTextExt.GetText(SystemText.WeaponFusionDefenseFormat), ParentPanel.BeforeDefense, ParentPanel.AfterDefense);
        }

        //--------------------
        // Money
        //--------------------
        if (MoneyLabel != null)
        {
            string moneyBefore = ParentPanel.BeforeMoney.ToString();
            string moneyAfter = ParentPanel.AfterMoney.ToString();
            // Only the after-value is wrapped, in the warning colour and NGUI's "[-]" closing tag,
            // and only when the money would go below zero. For example, 300 held and 500 cost
            // gives a warned -200.
            if (!ParentPanel.IsPossibleFusion)
            {
                moneyAfter = AbstractRoot.WarningTextColorHex + moneyAfter + "[-]";
            }

            // The whole string is wrapped in the default colour, so any text outside the inner
            // warning span keeps the normal colour.
            MoneyLabel.text = AbstractRoot.DefaultTextColorHex + string.Format(SystemTextExt.GetText(SystemText.WeaponFusionMoneyFormat), moneyBefore, moneyAfter) + "[-]";
        }

        //--------------------
        // 説明ラベル
        //--------------------
        if (MessageLabel != null)
        {
            // Uses the same test as the decision button: the message explains the fusion when it
            // is affordable, and otherwise shows the money shortage warning in the warning colour.
            if (ParentPanel.IsPossibleFusion)
            {
                MessageLabel.text = SystemTextExt.GetText(SystemText.WeaponFusionConfirmDescription);
                MessageLabel.color = AbstractRoot.DefaultTextColor;
            }
            else
            {
                MessageLabel.text = SystemTextExt.GetText(SystemText.WarningMoneyShortage);
                MessageLabel.color = AbstractRoot.WarningTextColor;
            }
        }
    }

    //--------------------------------------------------------------
    /// <summary>
    /// 初期化
    /// </summary>
    //--------------------------------------------------------------
    protected override void initialize()
    {
        IsInitializedDepth = true;
        base.initialize();
    }

    //--------------------------------------------------------------
    /// <summary>
    /// 戻るボタンが押された時に呼ばれる
    /// </summary>
    //--------------------------------------------------------------
    public void BackButtonClick()
    {
        playSE("se_cancel");
        // From the confirm state this moves the parent back to material selection, which also
        // hides this panel.
        ParentPanel.ChangePrevState();
    }

    //--------------------------------------------------------------
    /// <summary>
    /// 決定ボタンが押された時に呼ばれる
    /// </summary>
    //--------------------------------------------------------------
    public void DecisionButtonClick()
    {
        // Only starts the parent's fusion effect, and does nothing if the money would go negative.
        // The weapon, money and used materials change only when that effect reports completion,
        // after which the parent returns to base weapon selection.
        ParentPanel.Fusion();
        // Runs right after the fusion request, whether or not the parent accepted it.
        WorldData.TutorialInfo.Panel(WorldData.PlayerData, TutorialData.ID.EndPowerup);
    }

    #endregion
}
