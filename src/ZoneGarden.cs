/*
 * Represents one soil plot, attached by the farm zone and bound to a GardenData through
 * Initialize. updateStage asks the data to recompute its stage. When the stage changes, it reloads
 * the plot's model asynchronously and refreshes the cell's harvest badge. The "wetSoil" child
 * inside the model is shown while care is finished. Update polls RemainDays on crops and re-syncs
 * when the value changes. GetActionName offers plant, care/check or harvest text based on the
 * current stage, and only to the owner of the plot.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//==========================================================================================
// 農家の庭ゾーン
//==========================================================================================
public class ZoneGarden : Zone
{
    //======================================================================================
    // Values
    //======================================================================================
    private GardenData data = null;
    /// <summary>
    /// Instance of the farm prefab for the current stage; it is destroyed and reloaded whenever the
    /// stage changes.
    /// </summary>
    private GameObject model = null;
    /// <summary>
    /// The stage last applied to the model; it can lag behind data.Stage until updateStage runs.
    /// </summary>
    private GardenStage currentStage = GardenStage.None;
    /// <summary>
    /// The RemainDays value Update saw last, used to detect when it changes.
    /// </summary>
    private int remainDays = 0;

    //======================================================================================
    // Get & Set Functions
    //======================================================================================

    public GardenData Data { get { return data; } }
    
    public GardenType Type { get { return (data != null) ? data.Type : GardenType.None; } }
    public string CropName { get { return (data != null) ? data.CropName : null; } }
    public GardenType CropType { get { return (data != null) ? data.CropType : GardenType.None; } }
    /// <summary>
    /// Starting stage passed to the data when planting: Withered for plain gardens, Seed for every
    /// other type.
    /// </summary>
    private GardenStage getGardenStage { get { return (Type == GardenType.Garden) ? GardenStage.Withered : GardenStage.Seed; } }
    
    public bool IsCare { get { return (data != null) ? data.IsCare : false; } }
    public bool IsExistHarvestItem { get { return (data != null) ? data.IsExistHarvestItem : false; } }

    private Transform target { get { return transform.Find("target"); } }
    public override Transform LookMarker { get { return target; } }

    public MasterItem GetGrowFarmItem { get {
        // Picks the first GrowFarm master item whose EffectValue equals the crop type's Kind.
        GardenType type = data.CropType.Kind();
        return Master.Item.Find(f=>{
            return (f.Type == ItemType.GrowFarm && (int)f.EffectValue == (int)type);
        });
    }}

    private Transform wetSoil { get { return (model != null) ? model.transform.Find("wetSoil") : null; } }
    private void updateWetSoil()
    {
        Transform obj = wetSoil;
        if (obj != null) {
            obj.gameObject.SetActive(data.IsCareFinished);
        }
    }

    public GardenStage CurrentStage { get { return currentStage; } }    // 現在のステージ

    public int HarvestRemainDays { get {
        // Adds the Days of every later growing stage to the days left in the current stage. A
        // stage counts only if it is above None, below Harvest and above currentStage. For
        // example, 2 days left with later stages of 3 and 4 days gives 9.
        int result = data.RemainDays;
        List<MasterCrop> crops = Master.GetCropRecords(data.CropId);
        // The type check also skips a null list, leaving just the current stage's remaining days.
        if (crops is List<MasterCrop>) {
            foreach(MasterCrop crop in crops) {
                GardenStage stage = (GardenStage)(int)crop.StageId;
                if (stage > GardenStage.None && stage < GardenStage.Harvest && stage > currentStage) {
                    result += crop.Days;
                }
            }
        }
        return result;
    }}


    //======================================================================================
    // MonoBehavior Functions
    //======================================================================================

    private void Start() { }

    private void Update()
    {
        // Only crops are polled, and updateStage runs once each time RemainDays differs from the
        // stored value.
        if (data != null && data.IsCrop) {
            int days = data.RemainDays;
            if (data.RemainDays != remainDays) {
                remainDays = days;
                updateStage();
            }
        }
    }


    //======================================================================================
    // Public Functions
    //======================================================================================

    public void Initialize(GardenData data)
    {
        this.data = data;
        // Sets the object's tag to the garden type's name before initialize runs; data must be
        // non-null here.
        gameObject.tag = this.data.Type.ToString();
        initialize();
        updateStage();
    }

    protected override void addZoneCell()
    {
        // The cell uses the zone's Icon; the harvest badge is set separately in updateModel.
        AtlasImage icon = Icon;
        initializeVisibleInCameraListener();
        addZoneCell(icon);
    }

    private bool IsPlant(ItemData item)
    {
        // Only an existing seed item qualifies, and the seed's EffectValue is read as the crop id.
        if (item.IsExist && item.Type == ItemType.Seed)
        {
            uint cropId = (uint)item.EffectValue;
            return IsPlant(cropId);
        }
        return false;
    }

    public bool IsPlant(uint cropId)
    {
        // Planting is possible only while nothing is planted. The data decides whether this crop
        // fits, given the starting stage for this garden type.
        if (currentStage == GardenStage.None) {
            return data.IsPlant(cropId, (uint)getGardenStage);
        }
        return false;
    }

    public bool Plant(uint cropId)
    {
        if (currentStage == GardenStage.None) {
            // A successful plant re-syncs the stage, so the model changes at once.
            if (data.Plant(cropId, (uint)getGardenStage)) {
                updateStage();
                return true;
            }
        }
        return false;
    }

    public bool Care()
    {
        // The wet-soil display is refreshed only when the care succeeds.
        if (Data.Care()) {
            updateWetSoil();
            return true;
        }
        return false;
    }

    public ItemData Harvest(HumanData humanData)
    {
        ItemData item = Data.Harvest(humanData);
        // Re-syncs the stage after harvest so the model and harvest badge match the plot's new
        // state.
        updateStage();
        return item;
    }

    //======================================================================================
    // Private Functions
    //======================================================================================

    private void updateModel()
    {
        // The old model is destroyed right away, and the new one appears only when
        // loadFarmPrefabFinished runs. A null ModelName leaves the plot with no model.
        if (model != null) {
            GameObject.Destroy(model);
        }
        string modelName = data.ModelName;
        if (modelName != null) {
            GameSystem.Instance.AssetBundleManager.LoadFarmPrefab(modelName, loadFarmPrefabFinished);
        }

        if (cell != null) {
            AtlasImage cellIcon;
            switch(data.Type)
            {
            case GardenType.TropicalBee:        cellIcon = AtlasImage.icon_TropicalBee; break;
            case GardenType.TropicalFruit:      cellIcon = AtlasImage.icon_TropicalFruit; break;
            case GardenType.TropicalFlower:     cellIcon = AtlasImage.icon_TropicalFlower; break;
            case GardenType.AtriumFlower1:      cellIcon = AtlasImage.icon_AtriumFlower1; break;
            case GardenType.AtriumFlower2:      cellIcon = AtlasImage.icon_AtriumFlower2; break;
            default:                            cellIcon = AtlasImage.None; break;
            }
            // The badge shows only for tropical and atrium types that have a harvest item;
            // otherwise it is hidden.
            if (cellIcon != AtlasImage.None && IsExistHarvestItem) {
                cell.ShowOption(cellIcon);
            } else {
                cell.HideOption();
            }
        }
    }

    private void loadFarmPrefabFinished(UnityEngine.Object mainAsset)
    {
        // Unity's overloaded null check makes a load that finishes after this component was
        // destroyed do nothing.
        if (this != null && mainAsset != null) {
            GameObject obj = GameObject.Instantiate(mainAsset) as GameObject;
            if (obj != null) {
                model = obj;
                // The model is placed under the "target" child when it exists, otherwise under the
                // zone, with zeroed local position and rotation.
                obj.transform.parent = (target != null) ? target : transform;
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localEulerAngles = Vector3.zero;

                // 中に「_2d」が入っていたら「カメラ方向を向く」スクリプトを追加
                string modelName = data.ModelName;
                if (modelName != null && modelName.Contains("_2d"))
                {
                    obj.AddComponent<LookAtCamera>();
                }
                // Runs here because wetSoil lives inside the model, which exists only once loading
                // finishes.
                updateWetSoil();
            }
        }
    }

    // ステージ更新
    private void updateStage()
    {
        if (data != null) {
            data.UpdateStage();
            // The model is rebuilt only when the stage changes, but wet soil is refreshed on every
            // call.
            if (data.Stage != currentStage) {
                updateModel();
                currentStage = data.Stage;
            }
            updateWetSoil();
        }
    }

    public bool IsMyGarden(HumanData man)
    {
        // Ownership is decided by HumanData from the garden type, soil number and block number.
        return man.IsMyGarden(Type, Data.SoilNo, Data.BlockNo);
    }

    private string cmdStrPutSeed()
    {
        switch(Tag) {
        case WorldData.Tag.Vegetable:
        case WorldData.Tag.Wheat:
        case WorldData.Tag.HouseWheat:
        case WorldData.Tag.HouseVegetable:
        case WorldData.Tag.Garden:
            return SystemText.ActionPlant.GetText();
        }
        return null;
    }

    private string cmdStrTakeCare()
    {
        switch(Tag) {
        case WorldData.Tag.Vegetable:
        case WorldData.Tag.Wheat:
        case WorldData.Tag.HouseWheat:
        case WorldData.Tag.HouseVegetable:
        case WorldData.Tag.Garden:
            // Shows care text while the plot needs care, and check text otherwise.
            return data.IsCare ? SystemText.ActionCare.GetText() : SystemText.ActionCheck.GetText();
        }
        return null;
    }

    private string cmdStrHarvest()
    {
        if (IsExistHarvestItem) {
            switch(Tag) {
            case WorldData.Tag.Vegetable:
            case WorldData.Tag.Wheat:
            case WorldData.Tag.HouseWheat:
            case WorldData.Tag.HouseVegetable:
            case WorldData.Tag.Garden:
                return SystemText.ActionHarvest.GetText();
            case WorldData.Tag.TropicalBee:
                return SystemText.ActionHarvestTropicalBee.GetText();
            case WorldData.Tag.TropicalFruit:
                return SystemText.ActionHarvestTropicalFruit.GetText();
            case WorldData.Tag.TropicalFlower:
                return SystemText.ActionHarvestTropicalFlower.GetText();
            case WorldData.Tag.AtriumFlower1:
            case WorldData.Tag.AtriumFlower2:
                return SystemText.ActionHarvestAtriumFlower.GetText();
            }
        } else {
            // With no harvest item, the remove text is returned for every tag.
            return SystemText.ActionHarvestRemove.GetText();
        }
        return null;
    }

    public override string GetActionName(HumanData humanData)
    {
        // People who do not own the plot get a null action name.
        if (IsMyGarden(humanData)) {
            switch(currentStage) {
            // 植えてない
            case GardenStage.None:      return cmdStrPutSeed();

            // 植えた
            case GardenStage.Seed:
            case GardenStage.Bud:
            case GardenStage.Growing_1:
            case GardenStage.Growing_2: return cmdStrTakeCare();

            // 収穫できるとき
            case GardenStage.Harvest:
            case GardenStage.Withered:  return cmdStrHarvest();
            }
        }
        return null;
    }
}
