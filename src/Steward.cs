/*
 * Spawns a non-player human character. Create loads the base object by name, removes any Human
 * component, and attaches a Steward in its place. initializeAnimalModel makes the model a
 * HumanModel, which the humanModel cast depends on, and createModel builds that model from the
 * steward's appearance, costume and face types.
 */
using UnityEngine;

public class Steward : Animal
{
	public static Steward Create(StewardData data,Vector3 position,InitializedDelegate initializedDelegate=null)
	{
		GameObject obj = ResourceLoad.CharacterBase(data.BaseName);
		if(obj != null)
		{
			obj.transform.position = position;
			Human human = obj.GetComponent<Human>();
			if(human != null)
				Destroy(human);
			Steward behaviour = obj.AddComponent<Steward>();
			if(behaviour != null)
			{
				behaviour.Initialize(data,initializedDelegate);
				return behaviour;
			}
		}
		return null;
	}

	public StewardData StewardData{get{return data.GetSteward;}}
	HumanModel humanModel{get{return (HumanModel)animalModel;}}
	public HumanModel HumanModel{get{return humanModel;}}

	protected override void initializeAnimalModel ()
	{
		if(animalModel == null)
		{
			animalModel = gameObject.GetComponent<HumanModel>();
			if(animalModel == null)
				animalModel = gameObject.AddComponent<HumanModel>();
		}
	}

	protected override void createModel ()
	{
		StewardData data = this.StewardData;
		humanModel.CreateModel(data.Appearance,data.ViewCostumeId,null,data.GetFaceBaseType,data.GetFacePartsType,modelLoaded);
	}

	protected override void setModel (GameObject model)
	{
		base.setModel (model);
	}

	protected override void procAreaState ()
	{
		base.procAreaState ();
		// Each area-state step also runs walking on top of the base behaviour.
		procWalk();
	}

	protected override float agentSpeed{get{return 1.5f;}}
}
