/*
 * Tracks the animals near the player. A sphere trigger parented to the player adds NPC-tagged
 * objects that carry an Animal on enter and removes them on exit, and Update sorts the list
 * nearest first every frame. The talk, shearing, brushing and milking getters each return the
 * first match in that order, so the closest qualifying animal wins. Initialize must run before the
 * first Update or trigger, since it creates the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerNearCollider : MonoBehaviour
{
	public const float DefaultRadius = 2.0f;
	SphereCollider sphereCollider;
	List<Animal> targets;

	HumanData playerData{get{return WorldData.PlayerData;}}
	Human playerObject{get{return playerData.HumanObject;}}

	void Update()
	{
		sortNearTargets();
	}

	public void Initialize()
	{
		transform.parent = playerObject.transform;
		transform.localPosition = Vector3.zero;
		sphereCollider = GetComponent<SphereCollider>();
		if(sphereCollider != null)
		{
			sphereCollider.center = playerObject.Collider.center;
			// The trigger radius comes from the current area's data rather than from
			// DefaultRadius.
			sphereCollider.radius = AreaData.GetColliderRadius(WorldData.LoadCurrentAreaName);
		}

		targets = new List<Animal>();
	}

	public List<Animal> Targets
	{
		get
		{
			return targets;
		}
	}

	public bool IsTarget
	{
		get
		{
			return targets.Count > 0;
		}
	}

	void sortNearTargets()
	{
		if(targets.Count > 1)
		{
			Human playerObject = this.playerObject;
			if(playerObject != null && playerObject.IsView)
			{
				// Targets that are null, out of view or without a transform get float.MaxValue and
				// sink to the end; with distances 3 and 1, the second comes first.
				targets.Sort(delegate(Animal x,Animal y)
				{
					float xDistance = x != null && x.Data.IsView == true && x.transform != null ? Vector3.Distance(x.transform.position,playerObject.transform.position) : float.MaxValue;
					float yDistance = y != null && y.Data.IsView == true && y.transform != null ? Vector3.Distance(y.transform.position,playerObject.transform.position) : float.MaxValue;
					if(xDistance - yDistance > 0)
						return 1;
					else if(xDistance - yDistance < 0)
						return -1;
					else
						return 0;
				});
			}
		}
	}

	public Animal TalkTarget
	{
		get
		{
			for(int i=0;i<targets.Count;i++)
			{
				Animal animal = targets[i];
				AnimalData data = animal != null ? animal.Data : null;
				if(data != null && data.IsPossibleSpeak == true)
				{
					// Humans on a date are skipped, and any other animal that can speak qualifies.
					if(data.IsHuman == false || data.GetHuman.IsDate == false)
						return animal;
				}
			}
			return null;
		}
	}

	public Mofu ShearingTarget
	{
		get
		{
			for(int i=0;i<targets.Count;i++)
			{
				Animal animal = targets[i];
				if(animal.Data.IsMofu == true)
				{
					Mofu mofu = animal as Mofu;
					if(mofu != null && playerObject.IsCanShearing(mofu) == true)
						return mofu;
				}
			}
			return null;
		}
	}

	public Lada BrushingTarget
	{
		get
		{
			if(playerData.IsAdult == true)
			{
				for(int i=0;i<targets.Count;i++)
				{
					Animal animal = targets[i];
					if(animal.Data.IsLada == true)
					{
						Lada lada = animal as Lada;
						if(lada != null && playerObject.IsCanBrushing(lada) == true)
							return lada;
					}
				}
			}
			return null;
		}
	}

	public Lada MilkingTarget
	{
		get
		{
			// Unlike brushing, milking is also allowed for a non-adult wearing the farmer costume.
			if(playerData.IsAdult == true || playerData.IsFarmerCostume == true)
			{
				for(int i=0;i<targets.Count;i++)
				{
					Animal animal = targets[i];
					if(animal.Data.IsLada == true)
					{
						Lada lada = animal as Lada;
						if(lada != null && playerObject.IsCanMilking(lada) == true)
							return lada;
					}
				}
			}
			return null;
		}
	}

	void OnTriggerEnter(Collider other) 
	{
		if(other.tag == WorldData.Tag.NPC.ToString())
		{
			Animal animal = other.gameObject.GetComponent<Animal>();
			if(animal != null)
			{
				targets.Add(animal);
			}
		}
	}
	void OnTriggerStay(Collider other) 
	{
	}
	void OnTriggerExit(Collider other) 
	{
		if(other.tag == WorldData.Tag.NPC.ToString())
		{
			Animal animal = other.gameObject.GetComponent<Animal>();
			if(animal != null)
			{
				targets.Remove(animal);
			}
		}
	}
}
