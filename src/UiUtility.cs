/*
 * Static access point for shared UI helpers. It holds lazily created utility objects for items,
 * missions, offline rewards and skills, and checks that decide whether the hand-item buttons are
 * usable. It also converts between shop ids and quest owner types and loads icons into a UITexture
 * asynchronously with a cancel flag.
 */
using System;
using UnityEngine;


/// <summary>
/// UI表示処理全般
/// </summary>
public class UiUtility
{
    /// <summary> アイテムリスト </summary>
    protected static ItemUtility item;
    /// <summary> ミッションリスト </summary>
    protected static MissionUtility mission;
    /// <summary> 留守番隊(と報酬) </summary>
    protected static OfflineUtility offline;
    /// <summary> スキル(家具)リスト </summary>
    protected static SkillUtility skill;

    /// <summary> アイテムリスト有効判定(Nullでないかの判定) </summary>
    public static bool ItemExist { get { return (item != null); } }
    /// <summary> アイテムリスト </summary>
    public static ItemUtility Item
    {
        // The getter creates the instance on first use and keeps it in the static field for later
        // calls.
        get { return (item != null) ? item : item = new ItemUtility(); }
        // The setter only acts on null: assigning null clears the cached instance so the next get
        // builds a new one, and any non-null value is ignored.
        set { if (value == null) item = value; }
    }

    /// <summary> 持ち手アイテム削除が押せるか判定 </summary>
    public static bool IsEnableHandItemRemoveButton
    {
        // Requires both that the player is in view and that something is held.
        get { return (WorldData.PlayerData.IsView && WorldData.PlayerData.HandItem.IsExist); }
    }

    /// <summary> 持ち手アイテム設置が押せるか判定 </summary>
    public static bool IsEnableHandItemPutButton
    {
        get
        {
            // 持っているモノが専用アイテムの場合は設置できない
            if (WorldData.PlayerData.HandItem.IsCharges)
            {
                // A charged item in hand blocks placing before the view and put-action checks are
                // read.
                return false;
            }

            return (WorldData.PlayerData.IsView && WorldData.PlayerData.HumanObject.IsCanPutItemAction);
        }
    }

    /// <summary> 持ち手アイテム使用が押せるか判定 </summary>
    public static bool IsEnableHandItemUseButton
    {
        get
        {
            // With nothing in hand, the answer is false without calling IsUseItem.
            return (WorldData.PlayerData.HandItem.IsExist)
                ? WorldData.PlayerData.IsUseItem(WorldData.PlayerData.HandItem.Item, true)
                : false;
        }
    }


    /// <summary> ミッションリスト </summary>
    public static MissionUtility Mission
    {
        get { return (mission != null) ? mission : mission = new MissionUtility(); }
        set { if (value == null) mission = null; }
    }

    /// <summary>
    /// フォーマット反映クエスト終了日付変換
    /// </summary>
    /// <param name="realEndDate"></param>
    /// <returns></returns>
    public static string GetQuestRealEndDateFormat(string realEndDate)
    {
        // The end date goes through the JST-to-EST conversion before it is placed into the format
        // text.
        return string.Format(SystemText.QuestRealEndDateFormat.GetText(), GameSystem.ChangeFormatDateStringJST2EST(realEndDate, false));
    }

    /// <summary>
    /// ショップIDからクエストのOwnerTypeを取得します。
    /// </summary>
    /// <param name="shopid"></param>
    /// <returns></returns>
    public static MasterQuest.OwnerType ShopIdToQuestOwnerType(uint shopid)
    {
        // Ids 1 to 6 map to Shop1 to Shop6; any other id, including 0, gives Unknown.
        switch (shopid)
        {
            case 1:
                return MasterQuest.OwnerType.Shop1;
            case 2:
                return MasterQuest.OwnerType.Shop2;
            case 3:
                return MasterQuest.OwnerType.Shop3;
            case 4:
                return MasterQuest.OwnerType.Shop4;
            case 5:
                return MasterQuest.OwnerType.Shop5;
            case 6:
                return MasterQuest.OwnerType.Shop6;
            default:
                return MasterQuest.OwnerType.Unknown;
        }
    }

    /// <summary>
    /// クエストのOwnerTypeからショップのIDを取得します。
    /// </summary>
    /// <param name="questid"></param>
    /// <returns></returns>
    public static uint QuestOwnerTypeToShopId(MasterQuest.OwnerType questid)
    {
        // Inverse of ShopIdToQuestOwnerType for Shop1 to Shop6, and other owner types give 0, so
        // ids 1 to 6 round-trip.
        switch (questid)
        {
            case MasterQuest.OwnerType.Shop1:
                return 1;
            case MasterQuest.OwnerType.Shop2:
                return 2;
            case MasterQuest.OwnerType.Shop3:
                return 3;
            case MasterQuest.OwnerType.Shop4:
                return 4;
            case MasterQuest.OwnerType.Shop5:
                return 5;
            case MasterQuest.OwnerType.Shop6:
                return 6;
            default:
                return 0;
        }
    }

    /// <summary> 留守番隊(と報酬) </summary>
    public static OfflineUtility Offline
    {
        get { return (offline != null) ? offline : offline = new OfflineUtility(); }
        set { if (value == null) offline = null; }
    }

    /// <summary> スキルリスト有効判定(Nullでないかの判定) </summary>
    public static bool SkillExist { get { return (skill != null); } }
    /// <summary> スキル(家具)リスト </summary>
    public static SkillUtility Skill
    {
        get { return (skill != null) ? skill : skill = new SkillUtility(); }
        set { if (value == null) skill = value; }
    }

    /// <summary> 画像キャンセル可能ロード情報 </summary>
    public class IconLoadInfo
    {
        /// <summary>
        /// キャンセルフラグ
        ///
        /// このフラグをTrueにすることで読込中の処理をキャンセルできる。
        /// </summary>
        public bool Cancel = false;
    }
    /// <summary>
    /// 非同期画像ロード処理
    /// </summary>
    /// <param name="mono">コルーチン貸出MonoBehaviour</param>
    /// <param name="texture">ロード先テクスチャ</param>
    /// <param name="name">ファイル名</param>
    /// <param name="type">ファイルタイプ</param>
    /// <param name="colorHideFlag">カラー非表示を利用して見えなくするか</param>
    /// <returns>ロード情報</returns>
    public static IconLoadInfo Icon(MonoBehaviour mono, UITexture texture, string name, AssetBundleManager.FileType type, bool colorHideFlag = false)
    {
        // The info is returned before loading finishes; setting Cancel later stops the callback
        // from showing the texture.
        IconLoadInfo result = new IconLoadInfo();

        if (mono != null && mono.gameObject != null && texture != null && texture.gameObject != null)
        {
            // The texture is cleared and hidden, either by alpha 0 or by disabling it, and the
            // load callback undoes whichever was used.
            texture.mainTexture = null;
            if (colorHideFlag)
            {
                texture.alpha = 0;
            }
            else
            {
                texture.enabled = false;
            }

            GameSystem.Instance.AssetBundleManager.LoadAssetBundle(name, type, (mainAsset) =>
            {
                // If the objects are gone, the asset is null, or Cancel is set, the texture stays
                // cleared and hidden.
                if (mono != null && mono.gameObject != null && texture != null && texture.gameObject != null && mainAsset != null)
                {
                    if (result != null && result.Cancel)
                    {// キャンセル済み
                        return;
                    }

                    // An asset that is not a Texture leaves mainTexture null, though the texture
                    // is still made visible.
                    Texture src = mainAsset as Texture;

                    if (colorHideFlag)
                    {
                        texture.alpha = 1;
                    }
                    else
                    {
                        texture.enabled = true;
                    }

                    texture.mainTexture = src;
                }
            });
        }
        return result;
    }
    /// <summary>
    /// アイテム情報からアイコンロード
    /// </summary>
    /// <param name="mono"></param>
    /// <param name="texture"></param>
    /// <param name="article"></param>
    /// <returns></returns>
    public static IconLoadInfo ArticleIcon(MonoBehaviour mono, UITexture texture, ArticleData article, bool colorHideFlag = false)
    {
        // The texture is cleared and hidden even when no load follows, so a missing article leaves
        // an empty, hidden icon.
        if (texture != null)
        {
            texture.mainTexture = null;
            if (colorHideFlag)
            {
                texture.alpha = 0;
            }
            else
            {
                texture.enabled = false;
            }
            if (article.IsExist)
            {
                // Each article type picks the matching texture file type; any other type falls
                // through with no load.
                switch (article.Type)
                {
                    case ArticleType.Item:
                        return Icon(mono, texture, article.IconName, AssetBundleManager.FileType.ItemTexture, colorHideFlag);
                    case ArticleType.Weapon:
                        return Icon(mono, texture, article.IconName, AssetBundleManager.FileType.WeaponTexture, colorHideFlag);
                    case ArticleType.Skill:
                        return Icon(mono, texture, article.IconName, AssetBundleManager.FileType.SkillTexture, colorHideFlag);
                }
            }
        }
        // This fresh info is tied to no load, so cancelling it has no effect.
        return new IconLoadInfo();
    }
}
