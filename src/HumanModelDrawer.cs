/*
 * Draws a human's model in the animal model drawer by using a HumanModel component as the animal
 * model. Initialize takes either an animal, which it converts to its human, or explicit
 * appearance, costume, accessory and face settings. Model creation reports back through
 * humanModelLoaded, which finishes the base setup and then calls the stored delegate.
 */
using UnityEngine;

public class HumanModelDrawer : AnimalModelDrawer
{
    /// <summary>
    /// Null when animalModel is missing or is not a HumanModel; the methods below check for this
    /// before using it.
    /// </summary>
    private HumanModel humanModel
    {
        get
        {
            return animalModel as HumanModel;
        }
    }

    public HumanModel HumanModel
    {
        get
        {
            return humanModel;
        }
    }

    /// <summary>
    /// Does nothing when the animal has no human form.
    /// </summary>
    public override void Initialize(AnimalData ad, LoadedDelegate loadedDelegate = null)
    {
        HumanData human = ad.GetHuman;
        if (human != null)
        {
            Initialize(human.WrapAppearance, human.WrapCostumeId, human.WrapAccessory, human.WrapFaceBaseType, human.WrapFacePartsType, loadedDelegate);
        }
    }

    /// <summary>
    /// Does nothing without a ModelViewport. The delegate is stored before CreateModel, so it is in
    /// place when the load callback runs.
    /// </summary>
    public void Initialize(AppearanceData aData, uint cosId, AccessoryData accessoryData, ProfileData.FaceBaseType faceBaseType, ProfileData.FacePartsType facePartsType, LoadedDelegate loadedDelegate = null)
    {
        if (ModelViewport != null)
        {
            ModelViewport.Initialize(null, 15);
            initModel();
            this.loadedDelegate = loadedDelegate;
            if (humanModel != null)
            {
                humanModel.CreateModel(aData, cosId, accessoryData, faceBaseType, facePartsType, humanModelLoaded);
            }
        }
    }

    /// <summary>
    /// Adds the HumanModel component only once, and later initializations reuse it.
    /// </summary>
    protected override void initModel()
    {
        if (animalModel == null)
        {
            animalModel = gameObject.AddComponent<HumanModel>();
        }
    }

    public void LoadAccessoryModel(MasterCostume costume, AccessoryData accessoryData)
    {
        if (humanModel != null)
        {
            humanModel.LoadAccessoryModel(costume, accessoryData);
        }
    }

    private void humanModelLoaded(GameObject model)
    {
        initialize(model);
        if (loadedDelegate != null)
        {
            loadedDelegate(this);
        }
    }

    /// <summary>
    /// Sets the Animator's battle bool only when both a model and an animator exist.
    /// </summary>
    public void SetBattleAnimation(bool flag)
    {
        if (humanModel != null && humanModel.Animator != null)
        {
            humanModel.Animator.SetBool("battle", flag);
        }
    }
}
