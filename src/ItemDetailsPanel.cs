/*
 * Shows an article's details through ArticleInfoDrawer on the same object; for a weapon, it also
 * shows a preview of the player model holding the weapon, an OK button and attack motions. Animals
 * are paused only when WorldData.IsItemView is false at the start, and Close resumes them only in
 * that case. The weapon preview shows a loading panel, starts HumanModelDrawer with the player
 * data, and in the loaded callback switches to battle animation and attaches the weapon models.
 * The motion button plays three attacks in turn on an animator layer chosen by the weapon's stance
 * and attribute.
 */
using UnityEngine;
using System;

/// <summary>
/// Initialize gets the drawer with GetComponent, which relies on this component being present.
/// </summary>
[RequireComponent(typeof(ArticleInfoDrawer))]
public class ItemDetailsPanel : AbstractPanel
{
    protected ArticleInfoDrawer infoDrawer;

    /// <summary>
    /// 動物を止めた.
    /// </summary>
    private bool isPauseStart;

    [SerializeField]
    private GameObject viewPort;

    [SerializeField]
    private HumanModelDrawer humanModelDrawer;

    [SerializeField]
    private UIWidget widget;

    [SerializeField]
    private UIButton okButton;

    [SerializeField]
    private UIGrid grid;

    private Action okDelegate;

    private WeaponData weapon;

    private int motionIndex;

    public void Initialize(uint articleId, ArticleType articleType, int count, string title, CloseDelegate closeDelegate = null, Action okDelegate = null)
    {
        this.okDelegate = okDelegate;
        base.initialize();

        // When an item view is already showing, the pause is left to it, and isPauseStart stays
        // false so Close does not resume.
        if (!WorldData.IsItemView)
        {
            WorldData.PauseAllAnimals(WorldData.PauseMode.Item);
            this.isPauseStart = true;
        }

        this.closeDelegate = closeDelegate;
        this.infoDrawer = this.GetComponent<ArticleInfoDrawer>();
        if (this.infoDrawer != null)
        {
            this.infoDrawer.Initialize(articleType, articleId, count);
        }

        if(this.okButton != null)
        {
            // The OK button, and so okDelegate, is shown only for weapons.
            this.okButton.gameObject.SetActive(articleType == ArticleType.Weapon);
        }

        if(this.grid != null)
        {
            this.grid.Reposition();
        }       

        if (this.viewPort != null)
        {
            this.viewPort.SetActive(articleType == ArticleType.Weapon);
            if (articleType == ArticleType.Weapon)
            {
                if (this.widget != null)
                {
                    this.widget.height = articleType == ArticleType.Weapon ? 830 : 270;
                }

                if (this.humanModelDrawer != null)
                {
                    this.widget.gameObject.transform.localPosition = new UnityEngine.Vector3(0f, -6f, 0f);
                    // The weapon data built from the article id is read later by loaded and by
                    // getAnimationLayer.
                    this.weapon = new WeaponData(articleId, 0, 0);
                    // The loading panel stays up until loaded removes it.
                    this.addNowLoadingPanel();
                    this.humanModelDrawer.Initialize(WorldData.PlayerData, this.loaded);
                }
            }
        }
    }

    /// <summary>
    /// 閉じる.
    /// </summary>
    public override void Close()
    {
        if (this.isPauseStart)
        {
            WorldData.ResumeAllAnimals(WorldData.PauseMode.Item);
        }

        base.Close();
    }

    /// <summary>
    /// 決定ボタンが押された.
    /// </summary>
    public void OkButtonClick()
    {
        if (this.okDelegate != null)
        {
            this.okDelegate();
        }

        this.playSE("se_ok");
        this.Close();
    }

    private void loaded(AnimalModelDrawer modelDrawer)
    {
        this.removeNowLoadingPanel();

        // The weapon is set only on the weapon path, and the model parts are added only while the
        // drawer is still assigned.
        if (this.weapon.IsExist && this.humanModelDrawer != null)
        {
            GameObject model = this.humanModelDrawer.HumanModel.RootModel;
            if (model != null)
            {
                // Adds an AnimatorListener only if the model has none, so a repeated load does not
                // add a second one.
                if (model.GetComponent<AnimatorListener>() == null)
                {
                    model.AddComponent<AnimatorListener>();
                }

                this.battleAnimation(true);
            }
            
            // Hands whose model name is null or empty get no weapon model.
            string modelRight = this.weapon.RightModelName;
            if (string.IsNullOrEmpty(modelRight) == false)
            {
                this.humanModelDrawer.HumanModel.AddWeaponModel(AnimalModel.Region.RightHand, modelRight);
            }

            string modelLeft = this.weapon.LeftModelName;
            if (string.IsNullOrEmpty(modelLeft) == false)
            {
                this.humanModelDrawer.HumanModel.AddWeaponModel(AnimalModel.Region.LeftHand, modelLeft);
            }
        }      
    }

    /// <summary>
    /// 戦闘アニメ切替.
    /// </summary>
    private void battleAnimation(bool flag)
    {
        if (this.humanModelDrawer != null)
        {
            this.humanModelDrawer.SetBattleAnimation(flag);
        }
    }

    private bool isIdle
    {
        get
        {
            if (this.humanModelDrawer != null && this.humanModelDrawer.HumanModel != null && this.humanModelDrawer.HumanModel.Animator != null)
            {
                // True only while "attack_stand" is playing, so a new attack cannot start in the
                // middle of another.
                return UnityUtility.IsPlayingAnimation(this.humanModelDrawer.HumanModel.Animator, "attack_stand");
            }

            return false;
        }
    }

    private int getAnimationLayer()
    {
        // One hand maps to layers 1–3, two hands to 4–6 and dual wield to 7–9, in Slash, Blow,
        // Shoot order; any other case uses layer 0. For example, TwoHand Blow gives 5.
        switch (this.weapon.Stance)
        {
            case WeaponStance.OneHand:
                switch (this.weapon.Attribute)
                {
                    case WeaponAttribute.Slash: return 1;
                    case WeaponAttribute.Blow: return 2;
                    case WeaponAttribute.Shoot: return 3;
                }
                break;

            case WeaponStance.TwoHand:
                switch (this.weapon.Attribute)
                {
                    case WeaponAttribute.Slash: return 4;
                    case WeaponAttribute.Blow: return 5;
                    case WeaponAttribute.Shoot: return 6;
                }
                break;

            case WeaponStance.DuelWield:
                switch (this.weapon.Attribute)
                {
                    case WeaponAttribute.Slash: return 7;
                    case WeaponAttribute.Blow: return 8;
                    case WeaponAttribute.Shoot: return 9;
                }
                break;
        }

        return 0;
    }

    private void animationPlay(string what)
    {
        if (this.humanModelDrawer != null && this.humanModelDrawer.HumanModel != null &&
            this.humanModelDrawer.HumanModel.Animator != null)
        {
            this.humanModelDrawer.HumanModel.Animator.Play(what, this.getAnimationLayer());
        }
    }

    public void MotionButtonClick()
    {
        string[] animationNameArray = { "attack_a", "attack_b", "attack_c" };
        if (this.isIdle)
        {
            // Plays the current attack and then moves the index on modulo 3, so the clicks cycle
            // attack_a, attack_b, attack_c and then back.
            this.animationPlay(animationNameArray[this.motionIndex]);

            this.motionIndex = (this.motionIndex + 1) % animationNameArray.Length;
            this.playSE("se_ok");
        }
    }
}
