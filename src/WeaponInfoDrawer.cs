/*
 * Fills a weapon's display widgets from a WeaponData, and each widget reference is optional and
 * skipped when unassigned. When the data does not exist, the labels are cleared, the name shows
 * the "none" text, and the objects in ExistOnlyObjects are hidden. The icon texture loads
 * asynchronously and only when the icon name differs from the weapon shown before;
 * loadTextureFinished applies it. Data returns the last weapon passed in, and WeaponFusionPanel
 * uses it as its selected weapon.
 */
using UnityEngine;
using System;

public class WeaponInfoDrawer : MonoBehaviour
{
    //--------------------------------------------------------------------------
    #region Variable
    //--------------------------------------------------------------------------

    /// <summary>
    /// アイコン
    /// </summary>
    public UITexture Icon;

    /// <summary>
    /// 名前ラベル
    /// </summary>
    public UILabel NameLabel;

    /// <summary>
    /// 説明ラベル
    /// </summary>
    public UILabel DescriptionLabel;

    /// <summary>
    /// 現在レベルラベル
    /// </summary>
    public UILabel LevelLabel;

    /// <summary>
    /// レアラベル
    /// </summary>
    public UILabel RarityLabel;

    /// <summary>
    /// EXPラベル
    /// </summary>
    public UILabel ExpLabel;

    /// <summary>
    /// EXPフォーマット
    /// </summary>
    private const string expFormat = "{0}/{1}";

    /// <summary>
    /// EXPゲージ
    /// </summary>
    public AbstractGauge ExpGauge;

    /// <summary>
    /// 攻撃力ラベル
    /// </summary>
    public UILabel PowerLabel;

    /// <summary>
    /// 防御力ラベル
    /// </summary>
    public UILabel DefenseLabel;

    /// <summary>
    /// 存在する時だけ表示するオブジェクト配列
    /// </summary>
    public GameObject[] ExistOnlyObjects;

    #endregion

    //--------------------------------------------------------------------------
    #region Property
    //--------------------------------------------------------------------------

    private WeaponData data;
    /// <summary>
    /// 武器データ
    /// </summary>
    public WeaponData Data
    {
        get { return data; }
    }

    #endregion

    //--------------------------------------------------------------------------
    #region Method
    //--------------------------------------------------------------------------

    //--------------------------------------------------------------
    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="data">武器データ</param>
    //--------------------------------------------------------------
    public void Initialize(WeaponData data)
    {
        // セットする前に前回情報を保持
        var pastData = this.data;

        // The previous value was saved in pastData before this assignment, so the icon name check
        // below can compare against it.
        this.data = data;

        //----------------------
        // 存在する時だけ表示するオブジェクト
        //----------------------
        foreach (var obj in ExistOnlyObjects)
        {
            if (obj != null)
            {
                obj.SetActive(this.data.IsExist);
            }
        }

        //--------------------------------------
        // アイコン
        //--------------------------------------
        if (Icon != null)
        {
            string iconName = this.data.IsExist ? this.data.IconName : null;
            // With no weapon, or an empty icon name, the texture is cleared and the icon hidden.
            if (!string.IsNullOrEmpty(iconName))
            {
                string pastIconName = pastData.IsExist ? pastData.IconName : null;

                //--------------------------------------
                // 前回と異なる武器テクスチャをセットする
                //--------------------------------------
                if (!iconName.Equals(pastIconName))
                {
                    // Only a changed name starts a load. The icon stays hidden until
                    // loadTextureFinished gets the asset, so the old weapon's texture is not shown
                    // meanwhile, and the same name keeps the current texture without reloading.
                    Icon.mainTexture = null;
                    Icon.enabled = false;
                    // テクスチャ取得
                    GameSystem.Instance.AssetBundleManager.LoadWeaponTexture(iconName, loadTextureFinished);
                }
            }
            else
            {
                // テクスチャを解除
                Icon.mainTexture = null;
                Icon.enabled = false;
            }
        }

        //--------------------------------------
        // 名前
        //--------------------------------------
        if (NameLabel != null)
        {
            if (this.data.IsExist)
            {
                NameLabel.text = this.data.Name;
            }
            else
            {
                NameLabel.text = SystemTextExt.GetText(SystemText.EquipNone);
            }
        }

        //--------------------------------------
        // 説明
        //--------------------------------------
        if (DescriptionLabel != null)
        {
            if (this.data.IsExist)
            {
                DescriptionLabel.text = AbstractWidget.GetKinsokuText(DescriptionLabel, this.data.Description);
            }
            else
            {
                DescriptionLabel.text = null;
            }
        }

        //--------------------------------------
        // レベル
        //--------------------------------------
        if (LevelLabel != null)
        {
            if (this.data.IsExist)
            {
                LevelLabel.text = string.Format(SystemTextExt.GetText(SystemText.WeaponLevelFormat), this.data.Level, this.data.LevelMax);
                // Shows current and maximum level, with the warning colour marking a weapon
                // already at maximum.
                LevelLabel.color = this.data.IsLevelMax ? AbstractRoot.WarningTextColor : AbstractRoot.DefaultTextColor;
            }
            else
            {
                LevelLabel.text = null;
            }
        }

        //--------------------------------------
        // レアリティ
        //--------------------------------------
        if (RarityLabel != null)
        {
            if (this.data.IsExist)
            {
                var txt = string.Empty;
                // One star per rarity point: rarity 3 gives "★★★", and rarity 0 leaves the label
                // empty.
                for (int i = 0; i < this.data.Rarity; i++)
                {
                    txt += "★";
                }
                RarityLabel.text = txt;
            }
            else
            {
                RarityLabel.text = null;
            }
        }

        //--------------------------------------
        // EXP
        //--------------------------------------
        if (ExpLabel != null)
        {
            if (this.data.IsExist)
            {
                // Shows total exp against ExpMax, for example "350/1000", while the gauge below
                // uses ExpNow and ExpNext instead.
                ExpLabel.text = string.Format(expFormat, this.data.Exp, this.data.ExpMax);
            }
            else
            {
                ExpLabel.text = null;
            }
        }

        // EXPゲージ
        if (ExpGauge != null)
        {
            // The gauge is hidden when there is no weapon and also when the weapon is at maximum
            // level; otherwise it is set from ExpNow and ExpNext.
            ExpGauge.gameObject.SetActive(this.data.IsExist);
            if (this.data.IsExist)
            {
                // EXPゲージ
                if (!this.data.IsLevelMax)
                {
                    ExpGauge.SetValue(this.data.ExpNow, this.data.ExpNext, false);
                }
                else
                {
                    // レベルMAXならゲージを非表示
                    ExpGauge.gameObject.SetActive(false);
                }
            }
        }

        //--------------------------------------
        // 攻撃力
        //--------------------------------------
        if (PowerLabel != null)
        {
            if (this.data.IsExist)
            {
                PowerLabel.text = string.Format(SystemTextExt.GetText(SystemText.WeaponPowerFormat), this.data.Power.ToString());
            }
            else
            {
                PowerLabel.text = null;
            }
        }
        //--------------------------------------
        // 防御力
        //--------------------------------------
        if (DefenseLabel != null)
        {
            if (this.data.IsExist)
            {
                DefenseLabel.text = string.Format(SystemTextExt.GetText(SystemText.WeaponDefenseFormat), this.data.Defense.ToString());
            }
            else
            {
                DefenseLabel.text = null;
            }
        }
    }

    //------------------------------
    /// <summary>
    /// テクスチャロード完了
    /// </summary>
    /// <param name="mainAsset">Main asset.</param>
    //------------------------------
    private void loadTextureFinished(UnityEngine.Object mainAsset)
    {
        // A null asset leaves the icon hidden, as Initialize left it.
        if (mainAsset != null)
        {
            var texture = (mainAsset as Texture);
            Icon.enabled = true;
            Icon.mainTexture = texture;
        }
    }

    #endregion
}
