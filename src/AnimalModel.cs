/*
 * Loads and manages a character's in-game model as a Unity component. CreateModel and
 * CreateEventModel start asynchronous loads through AssetBundleManager callbacks: the character
 * prefab, the body texture and the accessory prefabs, and then the animator controller once the
 * prefab exists. The loads can finish in any order, so each one stores its result and also applies
 * whatever the others have already delivered. The model stays hidden while loading. Update polls
 * the combined flags each frame and, once none is set, destroys the previous model, shows the new
 * one and fires the caller's delegate once. Named child transforms of the root model serve as
 * attachment points for weapons, accessories, the shadow, effects and UI, and CancelLoad makes
 * Update destroy the whole GameObject after loading ends.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// キャラクターのゲーム中の姿形に関する情報を管理するクラス
/// </summary>
public class AnimalModel : MonoBehaviour
{
    /// <summary>
    /// 部位
    /// </summary>
    public enum Region
    {
        /// <summary>
        /// The values double as indices into regionModels, which is sized from the count of these
        /// names, so the order and count here must stay in step with that array.
        /// </summary>
        RightHand,  // 右手
        LeftHand,   // 左手
        RightSlash, // 右の斬り部位
        LeftSlash,  // 左の斬り部位
        BackSlash,  // 裏の斬り部位
        RightBlow,  // 右の打撃部位
        LeftBlow,   // 左の打撃部位
        BackBlow,   // 裏の打撃部位
        RightShoot, // 右の射撃部位
        LeftShoot,  // 左の射撃部位
        BackShoot,  // 裏の射撃部位
    }

    /// モデルロード完了デリゲート型
    public delegate void LoadedDelegate(GameObject model);

    /// ロード中かのフラグ
    public bool IsLoadingModel { get { return isLoadingModel || (loadedDelegate != null); } }
    /// ロード完了したかのフラグ
    public bool IsLoadedModel { get { return !IsLoadingModel; } }

    /// モデル本体
    public GameObject RootModel { get { return rootModel; } }
    /// モデルデータの存在フラグ
    public bool IsExistRootModel { get { return rootModel != null; } }

    /// モデルデータをセットする
    public void SetRootModel(GameObject model)
    {
        // Only a different object replaces the root: the current root is destroyed first, and the
        // cached animator is dropped so the Animator property looks it up again on the new model.
        // Passing the same object does nothing.
        if (rootModel != model)
        {
            // 今までのモデルを削除
            removeRootModel();

            rootModel = model;

            // アニメーターをクリア
            animator = null;
        }
    }

    /// 古いモデルを破棄する
    protected void removeOldModel()
    {
        // oldModel holds the model that CreateModel detached when a new load began; Update calls
        // this once the new model is ready to be shown.
        if (oldModel != null)
        {
            Destroy(oldModel);
            oldModel = null;
        }
    }

    /// モデルデータを破棄する
    protected void removeRootModel()
    {
        if (rootModel != null)
        {
            // Unity defers the actual destruction, but the field is cleared at once so later
            // checks in this class treat the model as gone.
            Destroy(rootModel);
            rootModel = null;
        }
    }

    /// <summary>
    /// モデルの削除
    /// </summary>
    public void RemoveModel()
    {
        // Both the previous and the current model are destroyed, but pending loads are not
        // stopped, so a later prefab callback can still install a new root.
        removeOldModel();
        removeRootModel();
    }

    /// <summary>
    /// ロード中かのフラグ
    /// </summary>
    protected virtual bool isLoadingModel
    {
        // Unlike IsLoadingModel, this ignores the pending delegate, so it turns false as soon as
        // the last asset callback returns; Update and FindRegionTarget test this value.
        get
        {
            // BodyModelの取得/cloth読み込み中に一瞬IsLoadingModelがfalseになるので取得中のフラグを追加
            return isLoadingCharacterPrefab || isLoadingBodyTexture || isLoadingAccessory || isLoadingAnimator;
        }
    }

    /// モデル有効・無効のセット
    public virtual void SetEnableModel(bool enabled)
    {
        // Only the one renderer chosen by FindBodyRenderer is toggled; any other skinned renderers
        // under the root keep their state.
        SkinnedMeshRenderer renderer = FindBodyRenderer();
        if (renderer != null)
        {
            // モデルの表示・非表示
            renderer.enabled = enabled;
        }

        // The shadow is hidden by deactivating its whole object, which ShadowTarget finds by name
        // on each access.
        if (ShadowTarget != null)
        {
            ShadowTarget.gameObject.SetActive(enabled);
        }

        // アクセサリーの表示・非表示
        foreach (AccessoryType type in AccessoryTypeExt.Types)
        {
            // Accessory types without an attachment point are skipped inside
            // setEnableAccessoryModel.
            setEnableAccessoryModel(type, enabled);
        }

        // 部位装備物の表示・非表示
        foreach (GameObject regionModel in regionModels)
        {
            // Empty region slots hold null and are skipped.
            if (regionModel != null)
            {
                regionModel.SetActive(enabled);
            }
        }
    }

    /// 名前表示位置
    public Transform NamePlateTarget
    {
        get {
            // Only the nameplate transform is cached. A destroyed cached Transform compares equal
            // to null in Unity, so the lookup runs again after the model that held it is
            // destroyed.
            if (rootModel != null)
            {
                // キャッシュ
                if (namePlateTarget == null) namePlateTarget = UnityUtility.FindChild(rootModel.transform, "nameplate");
                return namePlateTarget;
            }
            return null;
        }
    }
    /// 上位置
    public Transform TopTarget
    {
        // This and the following target getters search the root's hierarchy by name on every call
        // and return null when there is no root or no such child.
        get {
            if (rootModel != null)
            {
                return UnityUtility.FindChild(rootModel.transform, "top");
            }
            return null;
        }
    }
    /// 頭上エフェクト
    public Transform OverheadTarget
    {
        get {
            if (rootModel != null)
            {
                return UnityUtility.FindChild(rootModel.transform, "overhead");
            }
            return null;
        }
    }
    /// 体中心
    public Transform CenterTarget
    {
        get {
            if (rootModel != null)
            {
                return UnityUtility.FindChild(rootModel.transform, "center");
            }
            return null;
        }
    }
    /// 影
    public Transform ShadowTarget
    {
        get {
            if (rootModel != null)
            {
                return UnityUtility.FindChild(rootModel.transform, "shadow");
            }
            return null;
        }
    }
    /// 影のレンダラー
    public MeshRenderer ShadowRenderer
    {
        get
        {
            Transform tr = ShadowTarget;
            if (tr != null)
            {
                // GetComponentInChildren checks the shadow object itself before its descendants.
                return tr.GetComponentInChildren<MeshRenderer>();
            }
            return null;
        }
    }
    /// 顔
    public Transform FaceTarget
    {
        get {
            if (rootModel != null)
            {
                return UnityUtility.FindChild(rootModel.transform, "FaceTarget");
            }
            return null;
        }
    }
    /// メガネ
    public virtual Transform GlassTarget
    {
        get
        {
            if (rootModel != null)
            {
                return UnityUtility.FindChild(rootModel.transform, "GlassTarget");
            }
            return null;
        }
    }
    /// 肩
    public virtual Transform ShoulderTarget
    {
        get
        {
            if (rootModel != null)
            {
                return UnityUtility.FindChild(rootModel.transform, "ShoulderTarget");
            }
            return null;
        }
    }
    /// 頭
    public virtual Transform HeadTarget
	{
		get
		{
			if (rootModel != null)
			{
				return UnityUtility.FindChild(rootModel.transform, "HeadTarget");
			}
			return null;
		}
	}
    /// 腰
	public virtual Transform HipTarget
	{
		get
		{
			if (rootModel != null)
			{
				return UnityUtility.FindChild(rootModel.transform, "HipTarget");
			}
			return null;
		}
	}
    /// 右手装備
    public Transform RightHandTarget
    {
        get {
            if (rootModel != null)
            {
                // A model without a dedicated RightHandTarget falls back to its R_hand object; the
                // result is null if neither exists.
                Transform tr = UnityUtility.FindChild(rootModel.transform, "RightHandTarget");
                if (tr != null)
                {
                    return tr;
                }
                return UnityUtility.FindChild(rootModel.transform, "R_hand");
            }
            return null;
        }
    }
    /// 左手装備
    public Transform LeftHandTarget
    {
        get {
            if (rootModel != null)
            {
                // Same fallback as the right hand, using L_hand.
                Transform tr = UnityUtility.FindChild(rootModel.transform, "LeftHandTarget");
                if (tr != null)
                {
                    return tr;
                }
                return UnityUtility.FindChild(rootModel.transform, "L_hand");
            }
            return null;
        }
    }
    /// 右の斬り部位装備
    public Transform RightSlashTarget
    {
        get {
            if (rootModel != null)
            {
                return UnityUtility.FindChild(rootModel.transform, "RightSlashTarget");
            }
            return null;
        }
    }
    /// 左の斬り部位装備
    public Transform LeftSlashTarget
    {
        get {
            if (rootModel != null)
            {
                return UnityUtility.FindChild(rootModel.transform, "LeftSlashTarget");
            }
            return null;
        }
    }
    /// 裏の斬り部位装備
    public Transform BackSlashTarget
    {
        get {
            if (rootModel != null)
            {
                return UnityUtility.FindChild(rootModel.transform, "BackSlashTarget");
            }
            return null;
        }
    }
    /// 右の打撃部位装備
    public Transform RightBlowTarget
    {
        get {
            if (rootModel != null)
            {
                return UnityUtility.FindChild(rootModel.transform, "RightBlowTarget");
            }
            return null;
        }
    }
    /// 左の打撃部位装備
    public Transform LeftBlowTarget
    {
        get {
            if (rootModel != null)
            {
                return UnityUtility.FindChild(rootModel.transform, "LeftBlowTarget");
            }
            return null;
        }
    }
    /// 裏の打撃部位装備
    public Transform BackBlowTarget
    {
        get {
            if (rootModel != null)
            {
                return UnityUtility.FindChild(rootModel.transform, "BackBlowTarget");
            }
            return null;
        }
    }
    /// 右の射撃部位装備
    public Transform RightShootTarget
    {
        get {
            if (rootModel != null)
            {
                return UnityUtility.FindChild(rootModel.transform, "RightShootTarget");
            }
            return null;
        }
    }
    /// 左の射撃部位装備
    public Transform LeftShootTarget
    {
        get {
            if (rootModel != null)
            {
                return UnityUtility.FindChild(rootModel.transform, "LeftShootTarget");
            }
            return null;
        }
    }
    /// 裏の射撃部位装備
    public Transform BackShootTarget
    {
        get {
            if (rootModel != null)
            {
                return UnityUtility.FindChild(rootModel.transform, "BackShootTarget");
            }
            return null;
        }
    }
    /// カメラアングルの基準
    public Transform CameraTarget
    {
        get {
            if (rootModel != null)
            {
                return UnityUtility.FindChild(rootModel.transform, "CameraTarget");
            }
            return null;
        }
    }

    /// エフェクトターゲットのゲームオブジェクト名（プレイヤー用）
    protected string getEffectTargetName(int no)
    {
        // A number of 0 or below gives the bare name; for example 2 gives EffectTarget2 and 0
        // gives EffectTarget.
        string ret = "EffectTarget";
        if (no > 0)
        {
            ret += no.ToString();
        }
        return ret;
    }
    /// エフェクトターゲット（プレイヤー用）
    public List<Transform> GetEffectTargets(int no)
    {
        string name = getEffectTargetName(no);

        List<Transform> list = new List<Transform>();
        // Assumes a root model is set. Every active Transform under it, the root included, is
        // matched by exact name, so several objects may share one effect target name and all of
        // them are returned.
        Transform[] trs = rootModel.GetComponentsInChildren<Transform>();
        foreach (Transform tr in trs)
        {
            if ((tr != null) && (tr.name.Equals(name)))
            {
                list.Add(tr);
            }
        }
        return list;
    }
    
    /// <summary>
    /// キャンセル
    /// </summary>
    public void CancelLoad()
    {
        // Only sets a flag: the prefab and animator callbacks then skip installing their assets,
        // and Update destroys this GameObject once IsLoadedModel is true.
        markCancel = true;
    }

    /// <summary>
    /// テクスチャで作成
    /// </summary>
    /// <param name="loadedDelegate">ロード完了を知らせるデリゲート</param>
    public bool CreateModel(string modelName, string textureName, LoadedDelegate loadedDelegate, AccessoryData accessoryData = null, byte bodyColor = 0)
    {
        // A new load clears any earlier cancel request.
        markCancel = false;

        // The current model is kept alive as oldModel, detached from this object, so it stays
        // until Update removes it after the new one is shown. A model still left in oldModel from
        // an earlier call is destroyed first.
        if (rootModel != null)
        {
            // ひとつ前のモデルを破棄
            removeOldModel();
            oldModel = rootModel;

            // 切り離しておく
            oldModel.transform.parent = null;

            rootModel = null;

            animator = null;
        }

        // modelName is read again by the prefab callback to look up ambient data.
        this.modelName = modelName;
        // アクセサリー情報のセット
        this.accessoryData = accessoryData;

        //呼ばれる関数で使われてるので先にセット
        this.bodyColor = bodyColor;

        // モデル作成終了のデリゲートを保持
        this.loadedDelegate = loadedDelegate;

        // When modelName is null, nothing is loaded and the method returns false.
        if (modelName != null)
        {
            // プレハブの読み込み
            isLoadingCharacterPrefab = true;
            // The prefab, texture and accessory loads are all started here and may complete in any
            // order; each callback clears its own loading flag.
            GameSystem.Instance.AssetBundleManager.LoadCharacterPrefab(
                modelName,
                loadCharacterPrefabFinished);

            // ボディのテクスチャの読み込み
            LoadBodyTexture(textureName);

            // アクセサリーモデルのロード
            LoadAccessoryModel(costume, accessoryData);

            // The accessory load above uses the costume record of the current costumeId, which
            // only the costume-id overloads assign.
            return true;
        }
        return false;
    }

    public bool CreateModel(uint costumeId, LoadedDelegate loadedDelegate, AccessoryData accessoryData = null, byte bodyColor = 0)
    {
        // costumeId is stored before the lookup because costume, costumeTextureName and
        // costumeTarget all derive from it.
        this.costumeId = costumeId;
        modelName = costume != null ? costume.ModelName : null;

        // An unknown costume id, or a costume with no model name, returns false without touching
        // the current model or the delegate.
        if (modelName != null)
        {
            // プレハブの読み込み
            return CreateModel(modelName, costumeTextureName, loadedDelegate, accessoryData, bodyColor);
        }
        return false;
    }

    /// キャラクタープレハブ読み込み終了
    /// <param name="mainAsset">インスタンス化するプレハブ</param>
    protected virtual void loadCharacterPrefabFinished(Object mainAsset)
    {
        // A cancelled or failed load installs nothing, but the flag below is still cleared so that
        // loading can finish.
        if (!markCancel && mainAsset != null)
        {
            GameObject model = Instantiate(mainAsset) as GameObject;
            if (model != null)
            {
                // CreateModel already set rootModel to null, so SetRootModel destroys nothing
                // here.
                SetRootModel(model);

                // Body color and texture are applied now in case their data arrived before the
                // prefab. If the texture has not loaded yet, bodyTexture is null and the texture's
                // own callback applies it later.
                initializeBodyColor(bodyColor);
                setBodyTexture(bodyTexture);

                // プレハブ読み込み終了時点でアクセサリーがすでに読み込まれていたら即反映する
                updateAccessoryModel();

               
                UnityUtility.SetLayer(model, model.layer);
                // The animator load starts before isLoadingCharacterPrefab is cleared, so
                // isLoadingAnimator is already set and the combined loading flag never drops to
                // false in between.
                loadAnimator();

                AmbientData.CreateAmbients(AmbientData.GetCharacterData(modelName), model.transform);
                // The model stays hidden until Update calls SetEnableModel(true) after every load
                // has finished.
                SetEnableModel(false);
            }
        }
        isLoadingCharacterPrefab = false;
    }

    private const string AdultMaleAnimatorName = "adult_male_animator";
    private const string AdultFemaleAnimatorName = "adult_female_animator";
    private const string ChildMaleAnimatorName = "child_male_animator";
    private const string ChildFemaleAnimatorName = "child_female_animator";
    private const string BabyAnimatorName = "baby_animator";
    private const string ImuAnimatorName = "imu_animator";

    public Animator Animator
    {
        get {
            // 見つからない場合はルートから再度検索
            if (animator == null && rootModel != null)
            {
                // The result is cached until SetRootModel clears it; only the root object itself
                // is searched, not its children.
                animator = rootModel.GetComponent<Animator>();
            }
            return animator;
        }
    }

    // アニメーターのロード
    protected void loadAnimator()
    {
        // A controller is loaded only when the model has an Animator without one; a prefab that
        // already carries a controller keeps it.
        if (Animator != null && Animator.runtimeAnimatorController == null)
        {
            string animatorName = null;

            switch (costumeTarget)
            {
                case CostumeTarget.AdultMale: animatorName = AdultMaleAnimatorName; break;
                case CostumeTarget.AdultFemale: animatorName = AdultFemaleAnimatorName; break;
                case CostumeTarget.ChildMale: animatorName = ChildMaleAnimatorName; break;
                case CostumeTarget.ChildFemale: animatorName = ChildFemaleAnimatorName; break;
                case CostumeTarget.Baby: animatorName = BabyAnimatorName; break;
                case CostumeTarget.Imu: animatorName = ImuAnimatorName; break;
                default: break; // CostumeTarget.None
            }

            // Costume target None, or a missing costume record, leaves animatorName null, so no
            // load starts and isLoadingAnimator stays false.
            if (animatorName != null)
            {
                isLoadingAnimator = true;
                GameSystem.Instance.AssetBundleManager.LoadAnimator(
                    animatorName,
                    loadAnimatorFinished);
            }
        }
    }

    // アニメーターのロード終了
    protected virtual void loadAnimatorFinished(Object mainAsset)
    {
        // The controller is assigned only if the load was not cancelled and the asset casts to
        // RuntimeAnimatorController; the flag is cleared in every case.
        if (!markCancel && mainAsset != null)
        {
            if (Animator != null)
            {
                RuntimeAnimatorController runtimeAnimatorController = mainAsset as RuntimeAnimatorController;
                if (runtimeAnimatorController != null)
                {
                    Animator.runtimeAnimatorController = runtimeAnimatorController;
                }
            }
        }
        isLoadingAnimator = false;
    }

    /// アンビエント音破壊
    public void RemoveAmbients()
    {
        if (rootModel != null)
        {
            // The whole GameObject of each Ambient is destroyed, including anything else attached
            // to it.
            Ambient[] ambients = rootModel.GetComponentsInChildren<Ambient>();
            if (ambients != null)
            {
                for (int i = 0; i < ambients.Length; ++i)
                {
                    Ambient ambient = ambients[i];
                    if (ambient != null)
                    {
                        Destroy(ambient.gameObject);
                    }
                }
            }
        }
    }

    /// イベントモデル用作成
    /// <param name="loadedDelegate">ロード完了を知らせるデリゲート</param>
    public bool CreateEventModel(GameObject rootModel, string modelName, string textureName, LoadedDelegate loadedDelegate, AccessoryData accessoryData = null, byte bodyColor = 0)
    {
        // The supplied object becomes the root, destroying a different previous root. Unlike
        // CreateModel, no old model is kept and the cancel flag is not reset.
        SetRootModel(rootModel);

        // モデル作成終了のデリゲートを保持
        this.modelName = modelName;
        this.loadedDelegate = loadedDelegate;

        this.accessoryData = accessoryData;
        this.bodyColor = bodyColor;

        if (modelName != null)
        {
            // プレハブの読み込み
            isLoadingCharacterPrefab = true;
            // The loaded prefab is attached under the supplied object by
            // loadEventCharacterPrefabFinished instead of replacing it.
            GameSystem.Instance.AssetBundleManager.LoadCharacterPrefab(
                modelName,
                loadEventCharacterPrefabFinished);

            // ボディのテクスチャの読み込み
            LoadBodyTexture(textureName);

            // アクセサリーモデル
            LoadAccessoryModel(costume, accessoryData);

            return true;
        }
        return false;
    }

    public bool CreateEventModel(GameObject rootModel, uint costumeId, LoadedDelegate loadedDelegate, AccessoryData accessoryData = null, byte bodyColor = 0)
    {
        // As with CreateModel, the costume id supplies the model and texture names; false means no
        // load began.
        this.costumeId = costumeId;
        modelName = costume != null ? costume.ModelName : null;

        if (modelName != null)
        {
            // プレハブの読み込み
            return CreateEventModel(rootModel, modelName, costumeTextureName, loadedDelegate, accessoryData, bodyColor);
        }
        return false;
    }

    /// イベントモデル用アセット読み込み終了
    /// <param name="mainAsset">インスタンス化するプレハブ</param>
    protected virtual void loadEventCharacterPrefabFinished(Object mainAsset)
    {
        // this != null is Unity's check for a destroyed component; the cancel flag is not
        // consulted in this callback.
        if ((this != null) && (mainAsset != null))
        {
            GameObject model = Instantiate(mainAsset) as GameObject;
            if (model != null)
            {
                // With a supplied root, the new model is parented at zero local position and
                // rotation and takes the parent's layer. Body color is initialized while rootModel
                // is still the parent, whose hierarchy now contains the new model. Without a
                // supplied root, no body color initialization happens.
                if (rootModel != null)
                {
                    // 親になってもらう
                    model.transform.parent = rootModel.transform;
                    model.transform.localPosition = Vector3.zero;
                    model.transform.localEulerAngles = Vector3.zero;
                    initializeBodyColor(bodyColor);
                    UnityUtility.SetLayer(model, rootModel.layer);
                }

                // rootModel is reassigned directly rather than through SetRootModel, so the parent
                // object is not destroyed; from here on, targets and renderers are looked up on
                // the loaded model.
                rootModel = model;
                setBodyTexture(bodyTexture);

                // プレハブ読み込み終了時点でアクセサリーがすでに読み込まれていたら即反映する
                updateAccessoryModel();
                loadAnimator();

                SetEnableModel(false);
            }
        }
        isLoadingCharacterPrefab = false;
    }

    /// モデルロード更新
    private void Update()
    {
        // Waits on the load flags, not on the pending delegate, so this runs in the first frame
        // after the last asset callback.
        if (loadedDelegate != null && isLoadingModel == false)
        {
            removeOldModel();
            SetEnableModel(true);

            // The delegate is cleared before it is invoked, so a callback that starts a new load
            // can set a fresh delegate without it being erased.
            LoadedDelegate ld = loadedDelegate;
            loadedDelegate = null;
            ld(rootModel);
        }
        // キャンセルがかかっていて、ロードが終わったら破棄
        if (markCancel && IsLoadedModel)
        {
            // When both conditions hold in one frame, the delegate above runs first. Then the
            // cancel flag clears itself, ambients are removed and this component's GameObject is
            // destroyed.
            markCancel = false;
            RemoveAmbients();
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// ボディのRendererのGameObjectを返す
    /// </summary>
    /// <returns></returns>
    public GameObject FindBodyModel()
    {
        SkinnedMeshRenderer renderer = FindBodyRenderer();
        if (renderer != null)
        {
            return renderer.gameObject;
        }
        return null;
    }

    /// <summary>
    /// Rendererを返す。rootに複数のSkinnedMeshRendererを含める場合は、主メッシュ気になるマテリアル名を含むもの
    /// </summary>
    /// <returns></returns>
    public SkinnedMeshRenderer FindBodyRenderer()
    {
        if (rootModel != null)
        {
            // パーツで複数のSkinnedMeshRendererが存在した場合は
            // 基本body名対象にする必要がある
            SkinnedMeshRenderer[] renderers = rootModel.GetComponentsInChildren<SkinnedMeshRenderer>();

            if (renderers != null && 0 < renderers.Length)
            {
                // With several skinned renderers, the first one whose materials include a name
                // containing bodyMaterial is returned, otherwise the first renderer found. A
                // single renderer is returned without checking its materials.
                if(1 < renderers.Length)
                {
                    // 複数いたら処理の重さは無視してマテリアル調べて探す
                    foreach(SkinnedMeshRenderer r in renderers)
                    {
                        if(findBodyMaterial(r,bodyMaterialName))
                        {
                            return r;
                        }
                    }
                }

                return renderers[0];
            }
        }
        return null;
    }

    public bool IsEnabledBodyModel
    {
        get
        {
            // False when no body renderer exists.
            SkinnedMeshRenderer renderer = FindBodyRenderer();
            if (renderer != null)
            {
                return renderer.enabled;
            }
            return false;
        }
    }

    // ボディテクスチャのロード
    public void LoadBodyTexture(string textureName)
    {
        // The previous texture is cleared first so it is never applied to the new model; a null or
        // empty name starts no load and leaves the flag false.
        bodyTexture = null;
        if (string.IsNullOrEmpty(textureName) == false)
        {
            isLoadingBodyTexture = true;
            GameSystem.Instance.AssetBundleManager.LoadCharacterTexture(
                textureName,
                loadCharacterTextureFinished);
        }
    }

    // ボディテクスチャのロード終了
    private void loadCharacterTextureFinished(Object mainAsset)
    {
        // Only a Texture is stored; the flag is cleared even when the load failed or this
        // component was destroyed.
        if ((this != null) && (mainAsset != null))
        {
            Texture tex = mainAsset as Texture;
            if (tex != null)
            {
                setBodyTexture(tex);
            }
        }

        isLoadingBodyTexture = false;
    }

    // ボディテクスチャをセットする
    private bool setBodyTexture(Texture tex)
    {
        if (tex != null)
        {
            // The texture is kept even when no material is found yet, so the prefab callback can
            // apply it once the model exists; true means it was written to _MainTex.
            bodyTexture = tex;
            Material material = findBodyMaterial(bodyMaterialName);
            if (material != null)
            {
                material.SetTexture("_MainTex", tex);
                return true;
            }
        }
        return false;
    }

    /// ボディマテリアルを探す
    protected Material findBodyMaterial(string name)
    {
        return findBodyMaterial(FindBodyRenderer(),name);
    }

    /// <summary>
    /// 指定したレンダラーから指定したボディマテリアルを探す
    /// パーツで複数のBody名が含まれる可能性があるので
    /// レンダラーとボディ名のマテリアル名で探す)
    /// </summary>
    /// <param name="renderer">指定レンダラー</param>
    /// <param name="name">マテリアル名</param>
    /// <returns></returns>
    protected static Material findBodyMaterial(SkinnedMeshRenderer renderer, string name)
    {
        if (renderer != null && renderer.materials != null)
        {
            foreach (Material mat in renderer.materials)
            {
                // Matching uses Contains, so a material whose name only includes the search string
                // still matches; the first match is returned.
                if (mat != null && mat.name.Contains(name))
                {
                    return mat;
                }
            }
        }
        return null;
    }

    /// ボディ着色マテリアルを探す
    public Material FindBodyColorMaterial()
    {
        return findBodyMaterial(colorMaterialName);
    }
    /// ボディ着色マテリアルの存在フラグ
    private bool isExistBodyMaterial(string name)
    {
        return (findBodyMaterial(name) != null);
    }

    /// ボディ着色マテリアルの存在フラグ
    public bool IsExistBodyColorMaterial { get { return isExistBodyMaterial(colorMaterialName); } }

    private Texture bodyColorTexture
    {
        get
        {
            if (rootModel != null)
            {
                // The mask is the main texture of a MeshRenderer on a child named
                // colorMaterialTexture.
                Transform tr = UnityUtility.FindChild(rootModel.transform, "colorMaterialTexture");
                if (tr != null)
                {
                    MeshRenderer renderer = tr.GetComponent<MeshRenderer>();
                    if (renderer != null && renderer.material != null)
                    {
                        return renderer.material.mainTexture;
                    }
                }
            }
            return null;
        }
    }

    private void initializeBodyColor(byte bodyColor)
    {
        // Nothing happens without both a color material and a mask texture; with both, the mask
        // goes into _MaskTex and then the stored color number is applied.
        Material material = FindBodyColorMaterial();
        if (material != null)
        {
            Texture tex = bodyColorTexture;
            if (tex != null)
            {
                material.SetTexture("_MaskTex", tex);
                SetBodyColor(bodyColor);
            }
            else
            {
            }
        }
    }

    /// ボディの着色
    public bool SetBodyColor(byte bodyColor)
    {
        // Color 0 means uncolored and returns false. Otherwise, true is returned once the color
        // material is found, even if GetBodyColorData finds no record and nothing is set.
        if (bodyColor != 0)
        {
            // 対応している色のみターゲット
            Material material = findBodyMaterial(colorMaterialName);
            if (material != null)
            {
                setHairMaterialColor(material, GetBodyColorData(bodyColor));
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Both names are matched as substrings by findBodyMaterial.
    /// </summary>
    const string bodyMaterialName = "bodyMaterial";
    const string colorMaterialName = "colorMaterial";
    static List<HairColorData> bodyColorDatas;
    /// <summary>
    /// The JSON data is read as entries 0 to 23.
    /// </summary>
    public const int CountBodyColor = 24;
    public static HairColorData GetBodyColorData(int bodyColor)
    {
        // The list is built once and shared by all instances; if the JSON is missing, the list
        // stays null and the load is tried again on the next call.
        if (bodyColorDatas == null)
        {
            Dictionary<string, object> json = ResourceLoad.Json("BodyColor");
            if (json != null)
            {
                bodyColorDatas = new List<HairColorData>();
                for (int i = 0; i < CountBodyColor; ++i)
                {
                    bodyColorDatas.Add(new HairColorData(json, i));
                }
            }
            else
            {
            }
        }
        if (bodyColorDatas != null)
        {
            // Entries are matched by their ColorNo, not by list index; null is returned when none
            // matches.
            return bodyColorDatas.Find((HairColorData f) =>
            {
                return (f.ColorNo == bodyColor);
            });
        }

        return null;
    }

    // 影作成(人間だけしか影は付けない？→今のところは全員に付けるよう固定)
    public void CreateShadow(string shadowName)
    {
        Transform tr = ShadowTarget;
        // A shadow is added only when the shadow target exists and has no children yet, so
        // repeated calls do not stack shadows.
        if ((tr != null) && (tr.childCount == 0))
        {
            GameObject model = ResourceLoad.CharacterShadow(shadowName);
            if (model != null)
            {
                model.transform.parent = tr;
                model.transform.localPosition = Vector3.zero;
                // The shadow takes the root model's layer, like the other attached objects.
                UnityUtility.SetLayer(model, rootModel.layer);
            }
        }
        else
        {
        }
    }

    protected static void setHairMaterialColor(Material material, HairColorData data)
    {
        // Null data leaves every color unchanged; SetBodyColor also uses this to color the body.
        if (data != null)
        {
            material.SetColor("_HairColor", data.HairColor);
            material.SetColor("_HairShadow", data.HairShadow);
            material.SetColor("_AcceColor", data.AcceColor);
            material.SetColor("_AcceShadow", data.AcceShadow);
            material.SetColor("_OptColor", data.OptColor);
            material.SetColor("_OptShadow", data.OptShadow);
        }
    }

    public virtual Transform FindRegionTarget(Region region)
    {
        // Uses isLoadingModel, not IsLoadingModel, so targets become available as soon as the
        // asset loads finish, even before Update fires the delegate; while loading, null is
        // returned.
        if (!isLoadingModel)
        {
            switch (region)
            {
                case Region.RightHand: return RightHandTarget;
                case Region.LeftHand: return LeftHandTarget;
                case Region.RightSlash: return RightSlashTarget;
                case Region.LeftSlash: return LeftSlashTarget;
                case Region.BackSlash: return BackSlashTarget;
                case Region.RightBlow: return RightBlowTarget;
                case Region.LeftBlow: return LeftBlowTarget;
                case Region.BackBlow: return BackBlowTarget;
                case Region.RightShoot: return RightShootTarget;
                case Region.LeftShoot: return LeftShootTarget;
                case Region.BackShoot: return BackShootTarget;
            }
        }
        return null;
    }

    public void AddRegionModel(Region region, GameObject model)
    {
        if (model != null)
        {
            // A missing target leaves the model unattached and unrecorded; addWeaponModel destroys
            // it in that case.
            Transform tr = FindRegionTarget(region);
            if (tr != null)
            {
                // 一応すでに付いている場合は削除
                RemoveRegionModel(region);

                // 装着
                model.transform.rotation = tr.rotation;
                // The world rotation is copied before parenting, and parenting keeps the world
                // pose, so the model ends with the target's orientation and a zero offset.
                model.transform.parent = tr;
                model.transform.localPosition = Vector3.zero;
                UnityUtility.SetLayer(model, rootModel.layer);

                // 特定の部位だけ反転
                if (region == Region.LeftHand)
                {
                    // LeftHand mirrors the model on X; for example, scale (1, 1, 1) becomes (-1,
                    // 1, 1).
                    Vector3 localScale = model.transform.localScale;
                    localScale.x *= -1;
                    model.transform.localScale = localScale;
                }

                // Slots are indexed by the Region value, holding one model per region.
                regionModels[(int)region] = model;
            }
            else
            {
            }
        }
    }

    public void RemoveRegionModel(Region region, bool isDestroy = true)
    {
        // With isDestroy false, only the reference is forgotten; the object stays attached where
        // it was.
        GameObject model = regionModels[(int)region];
        if (model != null)
        {
            if (isDestroy)
            {
                Destroy(model);
            }
            regionModels[(int)region] = null;
        }
    }

    /// <summary>
    /// 武器
    /// </summary>
    public void AddWeaponModel(Region region, string fname)
    {
        if (!string.IsNullOrEmpty(fname))
        {
            // The finish callback only receives the asset, so a separate method per region carries
            // the region through; a region outside the switch leaves the delegate null.
            AssetBundleManager.FinishDelegate finishDelegate = null;
            switch (region)
            {
                case Region.RightHand: finishDelegate = loadRightHandWeaponPrefabFinished; break;
                case Region.LeftHand: finishDelegate = loadLeftHandWeaponPrefabFinished; break;
                case Region.RightSlash: finishDelegate = loadRightSlashWeaponPrefabFinished; break;
                case Region.LeftSlash: finishDelegate = loadLeftSlashWeaponPrefabFinished; break;
                case Region.BackSlash: finishDelegate = loadBackSlashWeaponPrefabFinished; break;
                case Region.RightBlow: finishDelegate = loadRightBlowWeaponPrefabFinished; break;
                case Region.LeftBlow: finishDelegate = loadLeftBlowWeaponPrefabFinished; break;
                case Region.BackBlow: finishDelegate = loadBackBlowWeaponPrefabFinished; break;
                case Region.RightShoot: finishDelegate = loadRightShootWeaponPrefabFinished; break;
                case Region.LeftShoot: finishDelegate = loadLeftShootWeaponPrefabFinished; break;
                case Region.BackShoot: finishDelegate = loadBackShootWeaponPrefabFinished; break;
            }

            // Weapon loads set no loading flag, so they do not hold back Update's delegate or
            // cancellation.
            GameSystem.Instance.AssetBundleManager.LoadWeaponPrefab(
                fname,
                finishDelegate);
        }
    }

    protected virtual void addWeaponModel(Region region, GameObject model)
    {
        // If the region target cannot be found, AddRegionModel does not attach the instantiated
        // weapon, and it is destroyed here.
        if (model != null)
        {
            AddRegionModel(region, model);
            if (regionModels[(int)region] != model)
            {
                Destroy(model);
            }
        }
    }

    private void weaponPrefabFinished(Object mainAsset, Region region)
    {
        if (this != null && mainAsset != null)
        {
            // Each completion instantiates a fresh copy; the cancel flag is not checked.
            GameObject model = Instantiate(mainAsset) as GameObject;
            addWeaponModel(region, model);
        }
    }

    private void loadRightHandWeaponPrefabFinished(Object mainAsset)
    {
        weaponPrefabFinished(mainAsset, Region.RightHand);
    }
    private void loadLeftHandWeaponPrefabFinished(Object mainAsset)
    {
        weaponPrefabFinished(mainAsset, Region.LeftHand);
    }
    private void loadRightSlashWeaponPrefabFinished(Object mainAsset)
    {
        weaponPrefabFinished(mainAsset, Region.RightSlash);
    }
    private void loadLeftSlashWeaponPrefabFinished(Object mainAsset)
    {
        weaponPrefabFinished(mainAsset, Region.LeftSlash);
    }
    private void loadBackSlashWeaponPrefabFinished(Object mainAsset)
    {
        weaponPrefabFinished(mainAsset, Region.BackSlash);
    }
    private void loadRightBlowWeaponPrefabFinished(Object mainAsset)
    {
        weaponPrefabFinished(mainAsset, Region.RightBlow);
    }
    private void loadLeftBlowWeaponPrefabFinished(Object mainAsset)
    {
        weaponPrefabFinished(mainAsset, Region.LeftBlow);
    }
    private void loadBackBlowWeaponPrefabFinished(Object mainAsset)
    {
        weaponPrefabFinished(mainAsset, Region.BackBlow);
    }
    private void loadRightShootWeaponPrefabFinished(Object mainAsset)
    {
        weaponPrefabFinished(mainAsset, Region.RightShoot);
    }
    private void loadLeftShootWeaponPrefabFinished(Object mainAsset)
    {
        weaponPrefabFinished(mainAsset, Region.LeftShoot);
    }
    private void loadBackShootWeaponPrefabFinished(Object mainAsset)
    {
        weaponPrefabFinished(mainAsset, Region.BackShoot);
    }


    /// <summary>
    /// Looked up from the master data on every access. An unknown costume id gives null, and then
    /// the texture name is null and the target is None.
    /// </summary>
    protected MasterCostume costume { get { return Master.GetCostumeRecord(costumeId); } }
    protected virtual string costumeTextureName{ get { return costume != null ? costume.TextureName : null; } }
    protected CostumeTarget costumeTarget { get { return costume != null ? costume.Target : CostumeTarget.None; } }



    bool isLoadingAccessory
    {
        get
        {
            // True while any accessory slot is still loading.
            foreach (bool flag in isLoadingAccessoryPrefabs)
            {
                if (flag) return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Both arrays are indexed by the type's GetOffset value.
    /// </summary>
    GameObject getAccessoryPrefab(AccessoryType type) { return accessoryPrefabs[type.GetOffset()]; }
    void setAccessoryPrefab(AccessoryType type, GameObject prefab) { accessoryPrefabs[type.GetOffset()] = prefab; }

    private Transform findAccessoryTarget(AccessoryType type)
    {
        // Only the four listed types have an attachment point; any other type gets null, so it is
        // never instantiated or toggled.
        switch (type)
        {
            case AccessoryType.Glass: return GlassTarget;
            case AccessoryType.Shoulder: return ShoulderTarget;
            case AccessoryType.Head: return HeadTarget;
            case AccessoryType.Hip: return HipTarget;
            default: return null;
        }
    }
    private bool isExistAccessoryTarget(AccessoryType type) { return findAccessoryTarget(type) != null; }

    public void LoadAccessoryPrefab(string accessoryModelName, AccessoryType type)
    {
        // The stored prefab is cleared at once, so a null name only drops the pending prefab
        // without loading.
        setAccessoryPrefab(type, null);
        string name = accessoryModelName;
        if (name != null)
        {
            // The slot's flag keeps IsLoadingModel true until its callback runs.
            isLoadingAccessoryPrefabs[type.GetOffset()] = true;
            switch (type)
            {
                case AccessoryType.Glass: GameSystem.Instance.AssetBundleManager.LoadAccessoryPrefab(name, loadGlassAccessoryPrefabFinished); break;
                case AccessoryType.Shoulder: GameSystem.Instance.AssetBundleManager.LoadAccessoryPrefab(name, loadShoulderAccessoryPrefabFinished); break;
                case AccessoryType.Head: GameSystem.Instance.AssetBundleManager.LoadAccessoryPrefab(name, loadHeadAccessoryPrefabFinished); break;
                case AccessoryType.Hip: GameSystem.Instance.AssetBundleManager.LoadAccessoryPrefab(name, loadHipAccessoryPrefabFinished); break;
            }
        }
    }
    private void loadGlassAccessoryPrefabFinished(Object mainAsset) { loadAccessoryPreafabFinished(mainAsset, AccessoryType.Glass); }
    private void loadShoulderAccessoryPrefabFinished(Object mainAsset) { loadAccessoryPreafabFinished(mainAsset, AccessoryType.Shoulder); }
    private void loadHeadAccessoryPrefabFinished(Object mainAsset) { loadAccessoryPreafabFinished(mainAsset, AccessoryType.Head); }
    private void loadHipAccessoryPrefabFinished(Object mainAsset) { loadAccessoryPreafabFinished(mainAsset, AccessoryType.Hip); }

    private void loadAccessoryPreafabFinished(Object mainAsset, AccessoryType type)
    {
        if ((this != null) && (mainAsset != null))
        {
            GameObject prefab = mainAsset as GameObject;
            if (prefab != null)
            {
                // The prefab is stored. If the model has no target for it yet,
                // updateAccessoryModel instantiates it later from the character prefab callback.
                setAccessoryPrefab(type, prefab);

                // アクセサリーが付けられるキャラになっていれば、すぐにつける
                if (findAccessoryTarget(type) != null)
                {
                    setAccessoryModel(getAccessoryPrefab(type), type);
                    // The new accessory follows the body's visibility, which stays off during a
                    // load until Update shows the model.
                    setEnableAccessoryModel(type, IsEnabledBodyModel);
                }
            }
        }

        isLoadingAccessoryPrefabs[type.GetOffset()] = false;
    }

    private void setAccessoryModel(GameObject accessoryPrefab, AccessoryType type)
    {
        Transform target = findAccessoryTarget(type);

        if (target != null)
        {
            // Instantiated before the old accessory is removed. RemoveAccessoryModel also clears
            // the stored prefab, so after this call the slot holds no prefab and a later
            // updateAccessoryModel will not add it again.
            GameObject accessoryModel = Instantiate(accessoryPrefab);
            if (accessoryModel != null)
            {
                RemoveAccessoryModel(type);

                // Parenting after the removal keeps the new instance out of the children being
                // destroyed.
                accessoryModel.transform.parent = target;
                // The chained assignment zeroes both local position and local rotation.
                accessoryModel.transform.localPosition = accessoryModel.transform.localEulerAngles = Vector3.zero;
                UnityUtility.SetLayer(accessoryModel, rootModel.layer);
            }
        }
        else
        {
        }
    }

    private void setEnableAccessoryModel(AccessoryType type, bool enabled)
    {
        Transform target = findAccessoryTarget(type);

        if (target != null)
        {
            // GetComponentInChildren<Transform> returns the target itself, and iterating a
            // Transform visits its direct children, so each direct child of the target is toggled.
            Transform children = target.GetComponentInChildren<Transform>();
            foreach (Transform child in children)
            {
                child.gameObject.SetActive(enabled);
            }
        }
    }

    private void updateAccessoryModel()
    {
        // Instantiates each prefab that arrived before the model had attachment points.
        foreach (AccessoryType type in AccessoryTypeExt.Types)
        {
            GameObject prefab = getAccessoryPrefab(type);
            if (prefab != null)
            {
                setAccessoryModel(prefab, type);
            }
        }
    }
    public void RemoveAccessoryModel(AccessoryType type)
    {
        if (type != AccessoryType.None)
        {
            Transform target = findAccessoryTarget(type);
            if (target != null)
            {
                // As in setEnableAccessoryModel, every direct child of the target is destroyed.
                Transform children = target.GetComponentInChildren<Transform>();
                foreach (Transform child in children)
                {
                    Destroy(child.gameObject);
                }
            }
            // The prefab is cleared even when there is no target, so a pending prefab is dropped
            // too.
            setAccessoryPrefab(type, null);
        }
    }

    public virtual void LoadAccessoryModel(MasterCostume costume, AccessoryData accessoryData)
    {
        loadAccessoryModel(costume, accessoryData);
    }
    protected void loadAccessoryModel(MasterCostume costume, AccessoryData accessoryData, System.Action hairUpdateCallback = null)
    {
        // Without a costume or accessory data nothing changes, and accessories already attached
        // stay.
        if (costume != null && accessoryData != null)
        {
            foreach (AccessoryType type in AccessoryTypeExt.Types)
            {
                // 髪形に変化を起こす装備の場合はデータを取っておく
                if (type == AccessoryType.Head)
                {
                    // Hair data is refreshed for the Head slot, and the callback runs only when
                    // that data changed.
                    setHairData(costume, accessoryData.GetCurrentEquip(type));

                    // モーションは再生途中だと開始まで時間かかるので、コールバックは呼ばれても髪がおかしい時間が出るかも
                    if (hairUpdateCallback != null && isOverrideHair)
                    {
                        hairUpdateCallback();
                    }
                }

                // A slot is loaded when the costume shows it and an item is equipped (non-zero
                // id); otherwise its accessory is removed.
                if (costume.IsShowAccessory(type))
                {
                    if (accessoryData.GetCurrentEquip(type) != 0)
                    {
                        LoadAccessoryPrefab(accessoryData.ModelName(type), type);
                    }
                    else
                    {
                        RemoveAccessoryModel(type);
                    }
                }
                else
                {
                    RemoveAccessoryModel(type);
                }
            }
        }
    }

    /// アクセサリーを再読み込み(装備変更をした場合に使う)
    public void ReloadAccessoryModel()
    {
        // Reuses the last accessory data and the costume of the current costumeId; a subclass
        // overriding LoadAccessoryModel takes part.
        LoadAccessoryModel(costume, accessoryData);
    }

    /// アクセサリの装備状態を取得します
    public uint GetCurrentAccessory(AccessoryType aType)
    {
        // Zero means nothing is equipped; zero is also returned when there is no accessory data.
        return  accessoryData!=null? accessoryData.GetCurrentEquip(aType) : 0;
    }

    public bool IsSetAccessory(AccessoryType aType)
    {
        return !(GetCurrentAccessory(aType) == 0);
    }

    protected void setHairData(MasterCostume costume,uint accessoryItemId)
    {
        MasterItem item = Master.GetItemRecord(accessoryItemId);
        // The item's EffectValue is taken as the accessory record id; items that are not
        // accessories give no accessory.
        MasterAccessory acce = item != null && item.IsAccessory ? Master.GetAccessoryRecord((uint)item.EffectValue) : null;
        // Hair data is looked up by the accessory's group id and the costume target, but only when
        // the costume shows head accessories; otherwise it is null.
        HairModelOverride.HairData data = (acce != null) && costume != null && costume.IsShowAccessory(AccessoryType.Head) ? HairModelOverride.GetData(acce.GroupId, costume.Target) : null;

        // Compares references: an item that resolves to the same data, or staying without one
        // (null to null), leaves isOverrideHair false.
        isOverrideHair = (hairData != data);

        hairData = data;
    }

    protected void setHairData(uint costumeId, uint accessoryItemId)
    {
        MasterCostume costume = Master.GetCostumeRecord(costumeId);
        setHairData(costume, accessoryItemId);
    }


    // ロードした時のモデルデータ
    protected GameObject rootModel;
    // 交換モデル用にひとつ前のモデルを持っておく
    protected GameObject oldModel;
    // モデル名
    protected string modelName;
    // ロード中フラグ
    protected bool isLoadingCharacterPrefab = false;
    // 名前表示位置
    private Transform namePlateTarget;	// キャッシュ

    // モデル作成完了デリゲート
    protected LoadedDelegate loadedDelegate;

    /// <summary>
    /// Set by CancelLoad, and cleared by CreateModel or by Update when it destroys the object.
    /// </summary>
    protected bool markCancel = false;

    /// <summary>
    /// The color number passed to GetBodyColorData; 0 means no coloring.
    /// </summary>
    protected byte bodyColor = 0;
    protected bool isLoadingAnimator = false;
    /// <summary>
    /// Cache behind the Animator property.
    /// </summary>
    protected Animator animator;

    /// <summary>
    /// The last loaded body texture, kept so the prefab callback can apply it when the texture
    /// arrives first.
    /// </summary>
    private Texture bodyTexture;
    private bool isLoadingBodyTexture = false;

    /// <summary>
    /// The source of costume, costumeTextureName and costumeTarget.
    /// </summary>
    protected uint costumeId = 0;

    // 装着しているアクセサリー情報
    protected AccessoryData accessoryData;
    // 装備部位のモデル
    protected GameObject[] regionModels = new GameObject[System.Enum.GetNames(typeof(AnimalModel.Region)).Length];

    //髪の毛の種類
    protected HairModelOverride.HairData hairData;
    /// <summary>
    /// True when the last setHairData call changed hairData.
    /// </summary>
    protected bool isOverrideHair;
    /// <summary>
    /// Sized by the number of AccessoryType values and indexed by GetOffset, like accessoryPrefabs
    /// below.
    /// </summary>
    bool[] isLoadingAccessoryPrefabs = new bool[EnumUtility.Length<AccessoryType>()];   // アクセサリーのロード中フラグ
    GameObject[] accessoryPrefabs = new GameObject[EnumUtility.Length<AccessoryType>()]; // プレハブ
}
