/*
 * Drives a three-step weapon fusion screen: base weapon selection, material selection and
 * confirmation, with changeState switching which panels are active. Every preview figure is
 * derived from the weapon held by the base selection panel and the totals of the selected
 * materials, and money is a local copy taken when the screen opens. A fusion plays an effect; when
 * it ends, fusion adds exp to the matching weapon, lowers the local money and moves the selected
 * materials into usedItems. Only on Close does saveFusion write the money and item deductions to
 * the player data and start a server save, and only if at least one fusion happened.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class WeaponFusionPanel : AbstractPanel
{
    //--------------------------------------------------------------------------
    #region Variable
    //--------------------------------------------------------------------------

    /// <summary>
    /// ステート
    /// </summary>
    public enum State : int
    {
        BaseSelect,     // ベース武器選択
        ItemSelect,     // 素材の選択
        Confirm,        // 確認画面
    }
    /// <summary>
    /// States are used as integers, so ChangePrevState and ChangeNextState move by subtracting or
    /// adding one.
    /// </summary>
    private State currentState;

    /// <summary>
    /// ベース選択パネル
    /// </summary>
    public WeaponFusionBaseSelectPanel BaseSelectPanel;

    /// <summary>
    /// アイテム選択パネル
    /// </summary>
    public WeaponFusionItemSelectPanel ItemSelectPanel;

    /// <summary>
    /// 確認パネル
    /// </summary>
    public WeaponFusionConfirmPanel ConfirmPanel;

    /// <summary>
    /// 強化に使用したアイテムリスト
    /// </summary>
    private List<ItemData> usedItems;

    /// <summary>
    /// 所持金（強化前）
    /// </summary>
    private int money;

    #endregion

    //--------------------------------------------------------------------------
    #region Property
    //--------------------------------------------------------------------------

    /// <summary>
    /// 武器データ
    /// </summary>
    public WeaponData SelectedWeapon
    {
        get { return BaseSelectPanel.SelectedWeaponInfo.Data; }
        // Setting the weapon re-initialises the base panel's drawer, which then returns it as its
        // new Data.
        set { BaseSelectPanel.SelectedWeaponInfo.Initialize(value); }
    }

    /// <summary>
    /// 選択されたアイテムリスト
    /// </summary>
    public List<ItemData> SelectedItems
    {
        get { return ItemSelectPanel.SelectedItems; }
    }

    /// <summary>
    /// レアリティボーナスEXP
    /// </summary>
    public int RarityBonusExp
    {
        get { return ItemSelectPanel.RarityBonusExp; }
    }

    /// <summary>
    /// 獲得EXP
    /// </summary>
    public int TotalGetExp
    {
        get { return ItemSelectPanel.TotalGetExp; }
    }

    /// <summary>
    /// 費用
    /// </summary>
    public int TotalCost
    {
        get { return ItemSelectPanel.TotalCost; }
    }

    /// <summary>
    /// 経験値（強化前）
    /// </summary>
    public int BeforeExp
    {
        get { return SelectedWeapon.IsExist ? SelectedWeapon.Exp : 0; }
    }

    /// <summary>
    /// 強化後の経験値
    /// </summary>
    public int AfterExp
    {
        // Adds the whole gain, rarity bonus included. The before values fall back to zero when no
        // weapon is selected.
        get { return BeforeExp + TotalGetExp; }
    }

    /// <summary>
    /// レベル（強化前）
    /// </summary>
    public int BeforeLevel
    {
        get { return SelectedWeapon.IsExist ? SelectedWeapon.Level : 0; }
    }

    /// <summary>
    /// 強化後のレベル
    /// </summary>
    public int AfterLevel
    {
        // The projected level comes from the weapon's own level table applied to AfterExp, and the
        // power and defense below are read at that level.
        get { return SelectedWeapon.IsExist ? SelectedWeapon.GetLevel(AfterExp) : 0; }
    }

    /// <summary>
    /// 攻撃力（強化前）
    /// </summary>
    public int BeforePower
    {
        get { return SelectedWeapon.IsExist ? SelectedWeapon.Power : 0; }
    }

    /// <summary>
    /// 強化後の攻撃力
    /// </summary>
    public int AfterPower
    {
        get { return SelectedWeapon.IsExist ? SelectedWeapon.GetPowerFromLevel(AfterLevel) : 0; }
    }

    /// <summary>
    /// 防御力（強化前）
    /// </summary>
    public int BeforeDefense
    {
        get { return SelectedWeapon.IsExist ? SelectedWeapon.Defense : 0; }
    }

    /// <summary>
    /// 強化後の防御力
    /// </summary>
    public int AfterDefense
    {
        get { return SelectedWeapon.IsExist ? SelectedWeapon.GetDefenseFromLevel(AfterLevel) : 0; }
    }

    /// <summary>
    /// 所持金（強化前）
    /// </summary>
    public int BeforeMoney
    {
        // This is the snapshot taken in Initialize and lowered after each fusion; it is not the
        // live player money until saveFusion writes it back.
        get { return money; }
    }

    /// <summary>
    /// 強化後の所持金
    /// </summary>
    public int AfterMoney
    {
        get { return BeforeMoney - TotalCost; }
    }

    /// <summary>
    /// 実行可能
    /// </summary>
    public bool IsPossibleFusion
    {
        // Zero money left still counts as affordable: 500 held and 500 cost gives 0, which passes.
        get { return AfterMoney >= 0; }
    }

    /// <summary>
    /// レベルがアップする
    /// </summary>
    public bool IsLevelUp
    {
        get { return BeforeLevel < AfterLevel; }
    }

    /// <summary>
    /// 強化後のレベルが最大
    /// </summary>
    public bool IsAfterLevelMax
    {
        // False when no weapon is selected, so the level cap never blocks adding materials in that
        // case.
        get { return SelectedWeapon.IsExist ? SelectedWeapon.LevelMax == AfterLevel : false; }
    }

    /// <summary>
    /// 次のレベルまでに必要な予想経験値
    /// </summary>
    public int RamainLevelMaxExp
    {
        // Exp still missing to ExpMax after the current selection. For example, ExpMax 1000 with a
        // projected 700 gives 300; the value is zero once the projected level is at maximum.
        get { return (SelectedWeapon.IsExist && !IsAfterLevelMax) ? SelectedWeapon.ExpMax - AfterExp : 0; }
    }

    #endregion

    //--------------------------------------------------------------------------
    #region Method
    //--------------------------------------------------------------
    /// <summary>
    /// 初期化.
    /// </summary>
    //--------------------------------------------------------------
    public void Initialize()
    {
        // Must be called by the code that opens the screen: money is copied from playerData here
        // and usedItems starts empty, which isFusion relies on when Close runs.
        base.initialize();

        // オールアニマル一時停止
        WorldData.PauseAllAnimals(WorldData.PauseMode.Equip);

        // 武器・アイテムの強化
        addCommonParts(SystemTextExt.GetText(SystemText.WeaponFusion), true, true);

        // ベース武器選択
        changeState(State.BaseSelect);

        // 所持金
        money = playerData.Money;

        // 使用したアイテムリスト
        usedItems = new List<ItemData>();

        // チュートリアル
        WorldData.TutorialInfo.Panel(WorldData.PlayerData, TutorialData.ID.FirstPowerUp);
    }

    //----------------------------------------------------------
    /// <summary>
    /// 閉じる時に呼ばれる.
    /// </summary>
    //----------------------------------------------------------
    public override void Close()
    {
        // オールアニマル再開
        WorldData.ResumeAllAnimals(WorldData.PauseMode.Equip);

        // 強化データセーブ（JSON）
        saveFusion();

        // Animals are resumed and any pending fusion data is saved before the base close runs.
        base.Close();
    }

    //------------------------------
    /// <summary>
    /// 前ステートへ
    /// </summary>
    //------------------------------
    public void ChangePrevState()
    {
        // From BaseSelect, currentState - 1 falls outside the enum range, changeState refuses it,
        // and the whole screen closes.
        if (!changeState(currentState - 1))
        {
            Close();
        }
    }

    //------------------------------
    /// <summary>
    /// 次ステートへ
    /// </summary>
    //------------------------------
    public void ChangeNextState()
    {
        // From Confirm, +1 is out of range and changeState returns false, so the call has no
        // effect.
        changeState(currentState + 1);
    }

    //------------------------------
    /// <summary>
    /// ステートを変更する
    /// </summary>
    /// <param name="nextState">変更先のステート</param>
    /// <returns>true:変更した</returns>
    //------------------------------
    private bool changeState(State nextState)
    {
        // IDが有効だったら
        if ((int)nextState >= 0 && (int)nextState < EnumUtility.Length<State>())
        {
            // The base and material steps show one panel and hide the other two; Confirm only
            // activates the confirm panel and leaves material selection active beneath it.
            switch (nextState)
            {
                // ベース武器選択
                case State.BaseSelect:
                    BaseSelectPanel.gameObject.SetActive(true);
                    ItemSelectPanel.gameObject.SetActive(false);
                    ConfirmPanel.gameObject.SetActive(false);
                    break;

                // 素材の選択
                case State.ItemSelect:
                    BaseSelectPanel.gameObject.SetActive(false);
                    ItemSelectPanel.gameObject.SetActive(true);
                    ConfirmPanel.gameObject.SetActive(false);
                    break;

                //    確認画面
                case State.Confirm:
                    ConfirmPanel.gameObject.SetActive(true);
                    break;
            }

            // Recorded only after a valid switch, so an out-of-range request leaves the current
            // step unchanged.
            currentState = nextState;

            return true;
        }
        return false;
    }

    //------------------------------
    /// <summary>
    /// 強化実行する
    /// </summary>
    //------------------------------
    public void Fusion()
    {
        // Nothing happens if the money would go negative. The sound and effect type are chosen by
        // whether the projected level rises.
        if (IsPossibleFusion)
        {
            // SE
            if (IsLevelUp)
            {
                playSE("se_weaponlevelup");
            }
            else
            {
                playSE("se_weaponfinish");
            }

            // The effect panel's completion callback, effectFinished, is what applies the fusion;
            // effectAnimationFinished does no work.
            if (IsLevelUp)
            {
                // アニメーション再生
                Root.AddSlideInParticleEffectPanel(AbstractRoot.SlideInParticleEffectType.WeaponLevelUp,
                effectAnimationFinished, effectFinished);
            }
            else
            {
                // アニメーション再生
                Root.AddSlideInEffectPanel(AbstractRoot.SlideInEffectType.WeaponFusion,
                    effectAnimationFinished, effectFinished);
            }
        }
    }

    //------------------------------
    /// <summary>
    /// エフェクトアニメーション終了
    /// </summary>
    //------------------------------
    private void effectAnimationFinished()
    {
    }

    //------------------------------
    /// <summary>
    /// エフェクト終了
    /// </summary>
    //------------------------------
    private void effectFinished()
    {
        // Runs the actual fusion only after the effect has finished playing.
        fusion();
    }

    /// <summary>
    /// 強化されているか
    /// </summary>
    private bool isFusion
    {
        // True once any fusion has moved materials into usedItems; saveFusion uses it to skip
        // saving when nothing changed.
        get { return usedItems.Count > 0; }
    }

    //------------------------------
    /// <summary>
    /// 強化実行する
    /// </summary>
    //------------------------------
    private void fusion()
    {
        // Affordability is checked again because this runs later, from the effect callback.
        if (IsPossibleFusion)
        {
            // 武器の強化
            for (int i = 0; i < User.Weapon.Count; i++)
            {
                // IDで検索
                if (User.Weapon[i].WeaponId == SelectedWeapon.WeaponId)
                {
                    // あったら経験値をセットする
                    var data = User.Weapon[i];
                    // Exp is added to the User.Weapon entry with the same WeaponId and the entry
                    // is written back. AddExp's result marks reaching the level maximum, which
                    // completes the achievement, and the break stops at the first match.
                    var valueMax = data.AddExp(TotalGetExp);
                    User.Weapon[i] = data;

                    // 武器レベルMAX
                    if (valueMax)
                    {
                        WorldData.Achievement.SetComplete(AchievementData.Kind.WeaponLv_Max);
                    }
                    break;
                }
            }

            // 選択武器をリセット
            SelectedWeapon = WeaponData.None;

            // 所持金（強化前）をセット
            money = AfterMoney;

            // 使用したアイテムリスト
            usedItems.AddRange(SelectedItems);
            // Order matters here. TotalGetExp is read above while the weapon, and so its rarity
            // bonus, is still set. money = AfterMoney reads TotalCost from the selected list
            // before Clear() empties it, and usedItems copies the entries out of that shared list
            // first.
            SelectedItems.Clear();

            // 実績アチーブメント達成数更新
            WorldData.Achievement.UpdateCount(AchievementData.Condition.Smith, 1);

            // ベース武器選択へ
            changeState(State.BaseSelect);
        }
    }

    //------------------------------
    /// <summary>
    /// 強化したデータをセーブ
    /// </summary>
    //------------------------------
    private void saveFusion()
    {
        // 強化されている場合のみ
        if (isFusion)
        {
            // セーブ武器リストレスポンス（JSON）
            UserWeaponWriteRequest.SaveWeapon();

            // 所持金を減らす
            playerData.Money = money;

            // 使用したアイテムを減らす
            foreach (var item in usedItems)
            {
                // Each used material is deducted by its count; usedItems is then cleared so a
                // later Close does not deduct the same materials again.
                playerData.AddItem(item.Id, -item.Count, false);
            }
            usedItems.Clear();

            // サーバーセーブ
            startServerSave();
        }
    }

    //------------------------------
    /// <summary>
    /// サーバーセーブ
    /// </summary>
    //------------------------------
    private void startServerSave()
    {
        // Starts the server save with cbSaveOk, which does nothing, and cbSaveNg, which closes the
        // screen.
        GameSystem.Instance.StartSaveProc(cbSaveOk, cbSaveNg, true, true);
    }

    //------------------------------
    /// <summary>
    /// セーブコールバック（成功時実行処理）
    /// </summary>
    //------------------------------
    private void cbSaveOk()
    {
    }

    //------------------------------
    /// <summary>
    /// セーブコールバック（失敗時実行処理）
    /// </summary>
    //------------------------------
    private void cbSaveNg()
    {
        // Close calls saveFusion again, but usedItems has already been cleared, so no second
        // deduction or save starts.
        Close();
    }

    #endregion
}
