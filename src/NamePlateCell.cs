/*
 * Keeps a UI plate pinned above one animal's view object, showing its name, a marker icon, a
 * background tinted by its relation to the player, and speech balloons taken from a queue.
 * Initialize stores the data, decides whether the target counts as player family, raises the depth
 * of each child widget by a priority level, then sets up the plate and the balloon. Each frame
 * Update removes the cell through the area root's main panel once the view object is gone.
 * Otherwise it recomputes visibility from the saved category filter and the friend relation, moves
 * the plate, and shows one queued balloon per second. The friend record is cached and looked up
 * again when a global change counter moves, and the two static helpers work without an instance.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 頭上に表示する名前プレート
/// </summary>
public class NamePlateCell : AbstractWidget
{
    #region メンバー
    /// <summary>
    /// プレートに表示する対象データ
    /// </summary>
    protected AnimalData data;

    /// <summary>
    /// 台詞を再生待ちのコードリスト
    /// </summary>
    private List<int> listSpeakQueue;
    /// <summary>
    /// 台詞再生インターバルまでの経過時間
    /// </summary>
    private float timerSpeak;
    /// <summary>
    /// 台詞再生インターバル時間
    /// </summary>
    private static readonly float limitTimeSpeak = 1f;

    /// <summary>
    /// 名前プレートゲームオブジェクト
    /// </summary>
    public GameObject NamePlate;
    /// <summary>
    /// 名前プレートラベル
    /// </summary>
    public UILabel NameLabel;
    /// <summary>
    /// 名前プレート背景画像
    /// </summary>
    public UISprite BackGround;
    /// <summary>
    /// 名前プレート前景画像
    /// </summary>
    public UISprite ForeGround;
    /// <summary>
    /// マーキングアイコン設定クラス
    /// </summary>
    public CharacterMarkerIcon MarkerIcon;

    /// <summary>
    /// 対象がプレイヤーファミリですかのフラグ(これらの人物は全ての条件下で表示)
    /// </summary>
    private bool pcFamily;
    /// <summary>
    /// フレンド情報キャッシュ用のフレンドコード保持
    /// </summary>
    private int oldFriendCode;
    /// <summary>
    /// フレンド情報キャッシュ用のフレンド情報
    /// </summary>
    private FriendInfo cacheFriendData;
    /// <summary>
    /// 前回の関係を保持
    /// </summary>
    private FriendRank prevFriendRank;

    /// <summary>
    /// 頭上に表示する吹き出し
    /// </summary>
    public UISprite SpeechBaloon;

    /// <summary>
    /// 吹き出し用アイコンID
    /// </summary>
    private int baloonIconId;
    #endregion

    #region プロパティ
    /// <summary>
    /// AreaRootにキャスト
    /// </summary>
    protected AreaRoot areaRoot
    {
        // Root is cast directly, so a root that is not an AreaRoot throws InvalidCastException on
        // access.
        get { return (AreaRoot)this.Root; }
    }

    /// <summary>
    /// 名前プレートの表示カテゴリテキスト取得
    /// </summary>
    /// <param name="category"></param>
    /// <returns></returns>
    public static string GetShowCategoryText(ShowCategory category)
    {
        // Each of the five filter values maps to its localized label; any other value returns
        // null.
        switch (category)
        {
            case ShowCategory.All: return SystemText.NamePlateCategoryAll.GetText();
            case ShowCategory.Acquaintance: return SystemText.NamePlateCategoryAcquaintance.GetText();
            case ShowCategory.Friends: return SystemText.NamePlateCategoryFriends.GetText();
            case ShowCategory.GoodFriend: return SystemText.NamePlateCategoryGoodFriend.GetText();
            case ShowCategory.BestFriend: return SystemText.NamePlateCategoryBestFriend.GetText();
            default: return null;
        }
    }

    /// <summary>
    /// プレートに表示する対象データ
    /// </summary>
    public AnimalData Data
    {
        get { return this.data; }
    }
    #endregion

    #region メソッド
    /// <summary>
    /// 更新処理
    /// </summary>
    void Update()
    {
        // data is read without a null check, so Update relies on Initialize having run first.
        if (this.data.ViewObject == null)
        {
            // 表示対象がいないなら自己削除
            this.areaRoot.MainPanel.RemoveNamePlateCell(this);
            // The early return skips updateNamePlate, which would read a view object that no
            // longer exists.
            return;
        }

        // 名前プレート更新
        updateNamePlate(false);
    }

    /// <summary>
    /// 表示優先順をキャラクタのMarkerで決める。順位は後ろほどポジションが上。
    /// </summary>
    /// <returns></returns>
    private int showLevel
    {
        // The result runs from 0 to 7, and Initialize multiplies it by 10 to raise widget depths.
        // For example, a non-family character whose record is IsOverGoodFriend but not
        // IsOverLovers returns 5, and its widgets gain 50 depth. The player always gets 0.
        get
        {
            if (this.data != null && this.data.IsPlayer == false)
            {
                if (this.pcFamily == true)
                {
                    // プレイヤーファミリは優先表示
                    return 7;
                }
                else if (this.friendData.IsExist == true)
                {
                    if (this.friendData.IsOverLovers == true)
                    {
                        return 6;
                    }
                    else if (this.friendData.IsOverGoodFriend == true)
                    {
                        return 5;
                    }
                    else if (this.friendData.IsOverFriend == true)
                    {
                        return 4;
                    }
                    else if (this.friendData.IsOverAcquaintance == true)
                    {
                        return 3;
                    }
                }

                // A record below the acquaintance threshold falls through to these checks, so such
                // a character still gets 2 for a non-zero Marker or 1 for a human or steward.
                if (this.data.Marker != (byte)0)
                {
                    return 2;
                }
                else if (this.data.IsHuman == true || this.data.IsSteward == true)
                {
                    return 1;
                }
            }
            return 0;
        }
    }

    /// <summary>
    /// 表示条件が満たされたかを調べる
    /// </summary>
    /// <returns></returns>
    private bool isShow
    {
        get
        {
            // ViewObject is read only after IsView passes, through short-circuit evaluation.
            if (this.data != null && this.data.IsView == true && this.data.ViewObject.IsShowNamePlate == true)
            {
                // The player and family members are shown under every category, including the
                // strictest.
                if (this.data.IsPlayer == true || this.pcFamily == true)
                {
                    // プレイヤーファミリは優先表示
                    return true;
                }

                var category = GameSystem.Instance.SaveDataInfo.NamePlateCategory;
                // Under any category except All, a character with no friend record is hidden.
                if (category == ShowCategory.All)
                {
                    return true;
                }
                else if (this.friendData.IsExist == true)
                {
                    // Each category tests the matching threshold, and BestFriend requires
                    // IsOverLovers.
                    switch (category)
                    {
                        case ShowCategory.Acquaintance: return this.friendData.IsOverAcquaintance;
                        case ShowCategory.Friends: return this.friendData.IsOverFriend;
                        case ShowCategory.GoodFriend: return this.friendData.IsOverGoodFriend;
                        case ShowCategory.BestFriend: return this.friendData.IsOverLovers;
                    }
                }
            }
            // This covers a hidden view, a plate flag that is off, a missing friend record under a
            // strict filter, and an unmatched category.
            return false;
        }
    }

    /// <summary>
    /// 名前プレートの設定に使う対象とプレイヤーのフレンド情報取得
    /// </summary>
    /// <returns></returns>
    private FriendInfo friendData
    {
        // The lookup reruns when the cached record does not exist or when HumanData's change
        // counter differs from the stored one. As a result, a target without any record is looked
        // up again on every access.
        get
        {
            // PC同士ならばフレンド情報の変更と共にキャッシュをクリア
            if (this.cacheFriendData.IsExist == false || this.oldFriendCode != HumanData.GetChangedCountFriendPC)
            {
                this.oldFriendCode = HumanData.GetChangedCountFriendPC;
                this.cacheFriendData = WorldData.PlayerData.FindFriend(this.data.AnimalId);
            }
            return this.cacheFriendData;
        }
    }

    /// <summary>
    /// 名前プレートの設定に使う対象とプレイヤーとのフレンド関係取得
    /// </summary>
    /// <returns></returns>
    private FriendRank friendRank
    {
        // Unknown stands for "no record", and SetNamePlateBackGround draws it with the NP_Others2
        // background.
        get { return this.friendData.IsExist == true ? this.friendData.Rank : FriendRank.Unknown; }
    }

    /// <summary>
    /// 初期化を行う
    /// </summary>
    /// <param name="data"></param>
    public virtual void Initialize(AnimalData data)
    {
        this.data = data;
        // pcFamily must be set before showLevel is read on the next line, because showLevel checks
        // it first.
        this.pcFamily = isPlayerFamily(data);
        int level = this.showLevel;

        // パネルの描画順をrank順に少しずらす
        var uiWidgets = this.GetComponentsInChildren<UIWidget>();
        foreach (var uiWidget in uiWidgets)
        {
            // The offset is level times 10. For example, a family member at level 7 adds 70, so
            // higher-priority plates draw over lower ones.
            uiWidget.depth += level * 10;
        }

        // 名前プレート初期化
        initializeNamePlate();

        // 座標を調整
        this.updatePosition();

        // 吹き出し表示初期化
        initializeSpeechBaloon();
    }

    /// <summary>
    /// 名前プレートのファミリか否かを調べる
    /// </summary>
    /// <param name="ad"></param>
    /// <returns></returns>
    private static bool isPlayerFamily(AnimalData ad)
    {
        // The player itself returns false here; SetNamePlateBackGround and isShow test IsPlayer
        // before this check.
        if (ad != null && ad.IsPlayer == false)
        {
            if (ad.IsHuman == true)
            {
                // 人間はファミリ内ならファミリ表示
                return WorldData.PlayerData.TestFamily(ad.GetHuman);
            }
            else if (ad.IsImu == true)
            {
                // 霊獣の場合、持ってる人間がプレイヤーならファミリ表示
                var imu = ad.GetImu;
                // A spirit beast counts as family only when it has an owner and that owner is the
                // player.
                if (imu != null)
                {
                    var hd = imu.GetOwner();
                    if (hd != null && hd.IsPlayer == true)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 名前プレートの背景を設定
    /// </summary>
    /// <param name="ad"></param>
    /// <param name="rank"></param>
    /// <param name="backGround"></param>
    /// <param name="foreGround"></param>
    public static void SetNamePlateBackGround(AnimalData ad, FriendRank rank, UISprite backGround, UISprite foreGround = null)
    {
        // With no data, both sprites keep their current image.
        if (ad == null)
        {
            return;
        }

        AtlasImage backId, foreId;
        // The player and family branches take precedence over the rank, so their relation never
        // changes their sprites.
        if (ad.IsPlayer == true)
        {
            // 自分自身は特別仕様
            backId = AtlasImage.NP_Self;
            foreId = AtlasImage.NF_Self;
        }
        else if (NamePlateCell.isPlayerFamily(ad) == true)
        {
            // プレイヤーファミリは特別仕様
            backId = AtlasImage.NP_Family;
            foreId = AtlasImage.NF_Family;
        }
        else
        {
            // The four lover ranks share one sprite pair, and Fiance and Husband share another.
            // Unknown and any unlisted rank use NP_Others2 with the same foreground as
            // Acquaintance.
            switch (rank)
            {
                case FriendRank.DontLike:
                    // 苦手
                    backId = AtlasImage.NP_Repel;
                    foreId = AtlasImage.NF_Repel;
                    break;
                case FriendRank.Friends:
                    // 友人
                    backId = AtlasImage.NP_Friend;
                    foreId = AtlasImage.NF_Friend;
                    break;
                case FriendRank.Disagreeable:
                    // 不仲
                    backId = AtlasImage.NP_Pain;
                    foreId = AtlasImage.NF_Pain;
                    break;
                case FriendRank.GoodFriend:
                    // 親友
                    backId = AtlasImage.NP_Close;
                    foreId = AtlasImage.NF_Close;
                    break;
                case FriendRank.Rival:
                    // ライバル
                    backId = AtlasImage.NP_Rival;
                    foreId = AtlasImage.NF_Rival;
                    break;
                case FriendRank.BestFriend:
                    // 大親友
                    backId = AtlasImage.NP_Best;
                    foreId = AtlasImage.NF_Best;
                    break;
                case FriendRank.FreshLover:
                case FriendRank.HandLover:
                case FriendRank.KissLover:
                case FriendRank.OldLover:
                    // 恋人
                    backId = AtlasImage.NP_Lover;
                    foreId = AtlasImage.NF_Lover;
                    break;
                case FriendRank.Fiance:
                case FriendRank.Husband:
                    // 婚約者／夫
                    backId = AtlasImage.NP_Fiance;
                    foreId = AtlasImage.NF_Fiance;
                    break;
                case FriendRank.Acquaintance:
                    // 知人
                    backId = AtlasImage.NP_Others;
                    foreId = AtlasImage.NF_Others;
                    break;
                case FriendRank.Unknown:
                default:
                    // 未知
                    backId = AtlasImage.NP_Others2;
                    foreId = AtlasImage.NF_Others;
                    break;
            }
        }

        // Each sprite is optional; the width is taken from the atlas image so the widget matches
        // the new image.
        if (backGround != null)
        {
            backGround.spriteName = backId.GetName();
            backGround.width = backId.GetWidth();
        }
        if (foreGround != null)
        {
            foreGround.spriteName = foreId.GetName();
            foreGround.width = foreId.GetWidth();
        }
    }

    /// <summary>
    /// 名前プレートの初期化
    /// </summary>
    private void initializeNamePlate()
    {
        // The name text is set once here; updateNamePlate never rewrites it.
        if (this.NameLabel != null)
        {
            this.NameLabel.text = this.data.PlateName;
        }

        // MarkerIcon receives the same data and does its own setup.
        if (this.MarkerIcon != null)
        {
            this.MarkerIcon.Initialize(this.data);
        }

        // 名前プレートの更新
        this.updateNamePlate(true);
    }

    /// <summary>
    /// 名前プレートの更新
    /// </summary>
    protected virtual void updateNamePlate(bool isFirst)
    {
        // 表示判定
        var isShow = this.isShow;

        // 名前プレート表示更新
        if (this.NamePlate != null)
        {
            // A hidden plate is not repositioned, and because updatePosition also runs
            // updateSpeak, its balloon queue does not advance while hidden.
            this.NamePlate.SetActive(isShow);
            if (isShow == true)
            {
                // 座標移動
                this.updatePosition();
            }
        }

        // 前景色の更新
        if (this.ForeGround != null && this.areaRoot.PlayerNamePlate != null)
        {
            // The foreground highlight shows only when the plate is visible and the player's plate
            // has this character's view object as its talk target.
            if (isShow == true && this.areaRoot.PlayerNamePlate.TalkTarget == this.data.ViewObject)
            {
                this.ForeGround.enabled = true;
            }
            else
            {
                this.ForeGround.enabled = false;
            }
        }

        // The background is rebuilt on the first call, or when the relation changed while visible.
        // A change made while hidden is applied when the plate reappears, because prevFriendRank
        // still holds the old rank.
        if (isFirst == true || (isShow == true && this.prevFriendRank != this.friendRank))
        {
            // 初回または関係変化時は背景の更新
            this.prevFriendRank = this.friendRank;
            NamePlateCell.SetNamePlateBackGround(this.data, this.friendRank, this.BackGround, this.ForeGround);
        }
    }

    /// <summary>
    /// オブジェクトの位置移動
    /// </summary>
    protected bool updatePosition()
    {
        // Positioning happens only when the view is active and the data's area matches the
        // currently loaded area name.
        if (this.data != null
            && this.data.IsView == true
            && this.data.NowArea == WorldData.LoadCurrentAreaName
            )
        {
            var target = this.data.ViewObject.NamePlateTarget;
            if (target != null)
            {
                // The target's world position is converted to root-local coordinates using the
                // root's main camera.
                base.transform.localPosition = this.Root.WorldToRootPosition(target.position, this.Root.MainCamera);
            }

            // 吹き出し更新
            this.updateSpeak();

            // This returns true even when NamePlateTarget is null and the plate did not move.
            return true;
        }
        return false;
    }

    /// <summary>
    /// 吹き出し用アイコン鳴き声初期化
    /// </summary>
    private void initializeSpeechBaloon()
    {
        // Resetting the icon id and hiding the balloon is also how updateSpeak ends each display.
        this.baloonIconId = 0;

        if (this.SpeechBaloon != null)
        {
            this.SpeechBaloon.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 吹き出しを表示する
    /// </summary>
    /// <param name="talkId"></param>
    private void showSpeechBaloon(int talkId)
    {
        // A talk id of zero or less shows nothing, yet updateSpeak still spends a full interval on
        // it.
        if (talkId > 0)
        {
            this.baloonIconId = TalkData.HeadIconID(talkId);
            if (this.SpeechBaloon != null)
            {
                this.SpeechBaloon.gameObject.SetActive(true);

                var baloonAtlasImage = AtlasImage.SpeechBaloon00 + this.baloonIconId;
                // SpeechBaloon00 and SpeechBaloon00 + 13 are passed to UnityUtility.Range as the
                // limits for the offset image.
                baloonAtlasImage = (AtlasImage)UnityUtility.Range((int)AtlasImage.SpeechBaloon00, (int)AtlasImage.SpeechBaloon00 + 13, (int)baloonAtlasImage);
                this.SpeechBaloon.spriteName = baloonAtlasImage.GetName();
            }
        }
    }

    /// <summary>
    /// 鳴き声を追加
    /// </summary>
    /// <param name="talkId"></param>
    public void AddSpeakMessage(int talkId)
    {
        // A player target only logs an error; the id is still queued.
        if (Data.IsPlayer == true)
        {
            Debug.LogError("AddSpeakMessage" + talkId);
        }

        // The queue is created on the first message, so updateSpeak must handle a null list.
        if (this.listSpeakQueue == null)
        {
            this.listSpeakQueue = new List<int>();
        }
        this.listSpeakQueue.Add(talkId);
    }

    /// <summary>
    /// 吹き出し更新
    /// </summary>
    private void updateSpeak()
    {
        // While the timer is positive, it counts down and nothing else happens. When it reaches
        // zero, the balloon is hidden and the next id is taken in the same frame. For example,
        // three queued ids show for about one second each.
        if (this.timerSpeak > 0f)
        {
            this.timerSpeak -= Time.deltaTime;
            if (this.timerSpeak > 0f)
            {
                return;
            }

            // 表示停止
            this.initializeSpeechBaloon();
        }

        // Ids are taken first in, first out.
        if (this.listSpeakQueue != null && this.listSpeakQueue.Count > 0)
        {
            // 鳴き声を再設定
            this.showSpeechBaloon(this.listSpeakQueue[0]);

            // インターバル設定
            this.timerSpeak = limitTimeSpeak;

            // 鳴き声リストから削除
            this.listSpeakQueue.RemoveAt(0);
        }
    }
    #endregion

    /// <summary>
    /// 対象に向かって挨拶
    /// </summary>
    public void NamePlateButtonClick()
    {
        // The sound plays even when the target is not in view.
        playSE("se_ok");

        // Hail is called only while the view is active.
        if (data.IsView == true)
        {
            this.data.ViewObject.Hail();
        }
    }

    /// <summary>
    /// プレート表示カテゴリ
    /// </summary>
    public enum ShowCategory
    {
        /// <summary>
        /// Members run from least to most strict, and isShow maps each one to a friend threshold.
        /// </summary>
        All,                // 誰でも
        Acquaintance,       // 顔見知り以上
        Friends,            // 友達以上
        GoodFriend,         // 親友以上
        BestFriend,         // 恋人以上
    }
}
