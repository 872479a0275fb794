/*
 * Base for field objects whose Unity tag decides what they are: name, description, icon and action
 * text come from one language-specific JSON table keyed by tag, loaded once for all zones. A zone
 * can hold one dropped item, shown as a model on its item marker, and one character using it.
 * initialize runs from Start unless the creator ran it first; it records the item positions and,
 * when the tag has an icon, puts a name-plate cell under the area root, which OnDestroy removes.
 * Subclasses give markers through overridden properties or through child objects found by name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//==========================================================================================
// ゾーン（タグの付いたフィールドオブジェクト）. キャラクターはトリガーで入って作業する
//==========================================================================================
public class Zone : MonoBehaviour
{
    //======================================================================================
    // Values
    //======================================================================================

    private DropData.DropInfo info = null;      // 置いてあるアイテム
    /// <summary>
    /// Replaced or destroyed on every Info change, so at most one model is shown.
    /// </summary>
    private GameObject itemModel = null;        // 置いてあるアイテムの表示
    private GamePoint itemPoint = null;         // アイテムを置く場所
    private GamePoint itemOldPoint = null;      // 前のアイテムを置く場所
    private Animal stayCharacter = null;        // 使っているキャラクター（椅子、ベッド）
    private bool isInitialized = false;
    /// <summary>
    /// Set by initializeVisibleInCameraListener; ZoneNamePlateCell reads it every frame.
    /// </summary>
    private bool isCheckVisible = false;        // 画面外ならセルを隠す

    protected ZoneNamePlateCell cell = null;    // 名前のセル

    // ゾーンの名前と説明（タグごと、言語ごと）
    private static Dictionary<string, object> zoneTexts = null;


    //======================================================================================
    // MonoBehavior Functions
    //======================================================================================

    /// <summary>
    /// A zone that was already set up by its creator (a drop item, a garden) is not set up again.
    /// </summary>
    protected void Start()
    {
        if (!isInitialized) {
            initialize();
        }
    }

    protected void OnDestroy()
    {
        if (cell != null) {
            Destroy(cell.gameObject);
            cell = null;
        }
    }


    //======================================================================================
    // Get & Set Functions
    //======================================================================================

    public WorldData.Tag Tag {
        get {
            // The tag's position in WorldData.TagStrings is the enum value; a tag not in that list
            // gives Untagged.
            int index = Array.IndexOf(WorldData.TagStrings, gameObject.tag);
            return (index >= 0) ? (WorldData.Tag)index : WorldData.Tag.Untagged;
        }
    }

    /// <summary>
    /// Setting the item also shows it on the item marker; clearing it removes the model while the
    /// zone itself stays.
    /// </summary>
    public DropData.DropInfo Info {
        get { return info; }
        set {
            info = value;
            updateItemModel();
        }
    }
    public bool IsExistInfo { get { return info != null; } }

    public GamePoint ItemPoint {
        get {
            // Built on first read when initialize has not run yet. It stays null when there is no
            // item marker, and then it is tried again on every read.
            if (itemPoint == null) {
                itemPoint = makePoint(itemMarker);
            }
            return itemPoint;
        }
    }
    public GamePoint ItemOldPoint {
        get {
            if (itemOldPoint == null) {
                itemOldPoint = makePoint(itemOldMarker);
            }
            return itemOldPoint;
        }
    }

    public Animal StayCharacter {
        get { return stayCharacter; }
        set { stayCharacter = value; }
    }
    public bool IsStayCharacter { get { return stayCharacter != null; } }

    protected virtual Transform itemMarker { get { return null; } }
    protected virtual Transform itemOldMarker { get { return null; } }
    public virtual Transform LookMarker { get { return transform; } }

    // 売り手と買い手の立ち位置（台と露店）
    public Transform SalerMarker { get { return findMarker("saler"); } }
    public Transform BuyerMarker { get { return findMarker("buyer"); } }

    public string ZoneName { get { return getZoneText("name"); } }
    public string Description { get { return getZoneText("description"); } }
    public string Option { get { return getZoneText("option"); } }
    public AtlasImage Icon {
        get {
            string icon = getZoneText("icon");
            // The icon text must name an AtlasImage member. An empty or absent entry gives None,
            // and then no name plate is made.
            return string.IsNullOrEmpty(icon) ? AtlasImage.None : EnumUtility.Parse<AtlasImage>(icon);
        }
    }

    public bool IsCheckVisible { get { return isCheckVisible; } }

    protected AreaRoot root { get { return AreaRoot.FindAreaRoot(); } }


    //======================================================================================
    // Public Functions
    //======================================================================================

    /// <summary>
    /// 行動名取得. null means this zone offers no action.
    /// </summary>
    public virtual string GetActionName(HumanData humanData)
    {
        // The base ignores humanData; subclasses may override this to vary the action by person.
        return getZoneText("action");
    }

    /// 戦闘の立ち位置（子オブジェクトの名前が位置名）.
    public Transform LocationMarker(BattleData.Location location)
    {
        // The child's name must equal the enum member's name exactly; otherwise this gives null.
        return transform.Find(location.ToString());
    }

    /// 置いてあるアイテムを指定のカメラに向ける.
    public void LookAtCamera(Camera camera)
    {
        foreach (LookAtCamera look in GetComponentsInChildren<LookAtCamera>()) {
            look.SetTarget(camera);
        }
    }


    //======================================================================================
    // Protected Functions
    //======================================================================================

    /// 初期化: アイテムの場所を決めて、名前のセルを出す.
    protected virtual void initialize()
    {
        // Set first so Start does not run initialize again when a creator has already called it.
        isInitialized = true;
        // The points take the markers' world position at this moment, so a zone moved later keeps
        // its old item points.
        itemPoint = makePoint(itemMarker);
        itemOldPoint = makePoint(itemOldMarker);
        addZoneCell();
    }

    /// Zones with an icon show it over themselves.
    protected virtual void addZoneCell()
    {
        AtlasImage icon = Icon;
        if (icon != AtlasImage.None) {
            addZoneCell(icon);
        }
    }

    protected void addZoneCell(AtlasImage icon, string name = null)
    {
        // The cell is made once and reused; later calls only initialize it again with the new icon
        // and name. Without an area root or the widget resource no cell is made and the call does
        // nothing.
        if (cell == null) {
            AreaRoot area = AreaRoot.FindAreaRoot();
            if (area != null) {
                GameObject go = ResourceLoad.Widget("ZoneNamePlateCell");
                if (go != null) {
                    // Parented to the area root, not the zone, so it does not go away with the
                    // zone: OnDestroy removes it, and the cell also destroys itself once its zone
                    // is gone.
                    go.transform.parent = area.transform;
                    go.transform.localScale = Vector3.one;
                    cell = go.GetComponent<ZoneNamePlateCell>();
                    if (cell == null) {
                        cell = go.AddComponent<ZoneNamePlateCell>();
                    }
                }
            }
        }
        if (cell != null) {
            cell.Initialize(this, icon, name);
        }
    }

    /// 画面に映っている間だけセルを出す.
    protected void initializeVisibleInCameraListener()
    {
        isCheckVisible = true;
    }


    //======================================================================================
    // Private Functions
    //======================================================================================

    /// A marker child, or the zone itself when it has none.
    protected Transform findMarker(string name)
    {
        Transform marker = transform.Find(name);
        // Falling back to the zone's own transform means callers never get null: a chair without a
        // standup child stands the character up at the chair itself.
        return (marker != null) ? marker : transform;
    }

    private GamePoint makePoint(Transform marker)
    {
        if (marker != null) {
            // A point carries the current area's name with the marker's position and rotation.
            return new GamePoint(WorldData.LoadCurrentAreaName, marker.position, marker.eulerAngles);
        }
        return null;
    }

    private string getZoneText(string key)
    {
        if (zoneTexts == null) {
            // The resource name adds the language's suffix. If loading fails the field stays null
            // and is tried again on the next call.
            zoneTexts = ResourceLoad.Json("ZoneText" + LanguageSettings.ResourceFooter);
        }
        if (zoneTexts != null) {
            object entry;
            // Entries are keyed first by tag, then by text key; a value that is not a string, or
            // is empty, gives null.
            if (zoneTexts.TryGetValue(gameObject.tag, out entry)) {
                Dictionary<string, object> texts = entry as Dictionary<string, object>;
                object text;
                if (texts != null && texts.TryGetValue(key, out text)) {
                    string str = text as string;
                    return string.IsNullOrEmpty(str) ? null : str;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// The item lies on the item marker: interior items as their furniture model, others as the
    /// item billboard with its picture.
    /// </summary>
    private void updateItemModel()
    {
        // The old model goes first, so clearing or changing Info never leaves a stale one behind.
        if (itemModel != null) {
            Destroy(itemModel);
            itemModel = null;
        }
        Transform marker = itemMarker;
        if (info == null || marker == null) {
            return;
        }
        ItemData item = info.Item;
        if (!item.IsExist) {
            return;
        }
        if (item.IsInterior) {
            MasterInterior interior = Master.GetInteriorRecord(item.Id);
            if (interior != null) {
                // The interior prefab loads asynchronously. The callback builds the model only if
                // the zone still exists (Unity's null test on a destroyed object), still holds
                // this same item and has no model yet, so a late load for a replaced or removed
                // item is dropped.
                DropData.DropInfo shown = info;
                GameSystem.Instance.AssetBundleManager.LoadInteriorPrefab(interior.PrefabName, delegate(UnityEngine.Object mainAsset) {
                    if (this != null && info == shown && itemModel == null) {
                        itemModel = ResourceLoad.Interior(mainAsset, itemMarker);
                    }
                });
            }
        } else {
            // The billboard appears at once and its picture arrives later.
            itemModel = ResourceLoad.Item(item.Size, marker);
            if (itemModel != null) {
                string pictureName = item.PictureName;
                GameObject shown = itemModel;
                GameSystem.Instance.AssetBundleManager.LoadItemTexture(pictureName, delegate(UnityEngine.Object mainAsset) {
                    // The texture is applied only if this billboard is still the shown one and has
                    // not been destroyed; otherwise it is dropped.
                    if (shown != null && itemModel == shown && mainAsset != null) {
                        MeshRenderer r = shown.GetComponentInChildren<MeshRenderer>();
                        if (r != null) {
                            r.material.mainTexture = mainAsset as Texture;
                        }
                    }
                });
            }
        }
    }
}
