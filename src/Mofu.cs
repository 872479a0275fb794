/*
 * Mofu animal with a shearing sequence. Its model has a fleece, an inner body and a monster body,
 * shown according to MofuData's naked and in-monster flags. StartShearing plays the animation and
 * tweens, EndShearing commits the result, and while shearing is in progress the area update skips
 * walking. A monster mofu sheared by the player starts a battle instead of giving an item.
 */
using UnityEngine;

public class Mofu : Animal {
	/// <summary>
	/// Besides the shared spawn steps, calls RecoverMofuNowArea on the data after Initialize.
	/// </summary>
	public static Mofu Create(MofuData data, Vector3 position, InitializedDelegate initializedDelegate = null)
	{
		GameObject obj = ResourceLoad.CharacterBase(data.BaseName);
		if (obj != null)
		{
			obj.transform.position = position;
			Mofu retVal = obj.GetComponent<Mofu>();
			if (retVal == null)
			{
				retVal = obj.AddComponent<Mofu>();
			}
			retVal.Initialize(data, initializedDelegate);
			MofuData mofu = retVal.data.GetMofu;
			if (mofu != null)
			{
				mofu.RecoverMofuNowArea();
			}
			return retVal;
		}
		return null;
	}
	
	GameObject kegawa;
	GameObject monster;
	GameObject nakami;
	
	bool isShearing;

	#region "Data Accessor"
	public MofuData MofuData { get { return data.GetMofu; } }
	bool	isNaked		{ get { return (data != null && data.IsMofu) ? data.GetMofu.IsNaked : false; } }
	bool	isInMonster	{ get { return (data != null && data.IsMofu) ? data.GetMofu.IsInMonster : false; } }
	#endregion

	/// <summary>
	/// When naked, the fleece is hidden and either the inner body or the monster body is shown;
	/// otherwise only the fleece is visible.
	/// </summary>
	protected override void setModel(GameObject model)
	{
		base.setModel(model);
		kegawa  = model.transform.Find("mofu:mofu").gameObject;
		monster = model.transform.Find("mofu:mofu_monster").gameObject;
		nakami  = model.transform.Find("mofu:mofu_nakami").gameObject;
		if (isNaked)
		{
			kegawa.SetActive(false);
			nakami.SetActive(!isInMonster);
			monster.SetActive(isInMonster);
		}
		else
		{
			kegawa.SetActive(true);
			nakami.SetActive(false);
			monster.SetActive(false);
		}
	}
	#region "Virtual methods for the sub class"
	/// <summary>
	/// Walking is suspended while shearing; a naked mofu is set to speed 32 after each walk step.
	/// </summary>
	protected override void procAreaState()
	{
		base.procAreaState();
		if (!isShearing)
		{
			procWalk();
			if (isNaked)
			{
				SetSpeed(32f);
			}
		}
	}
	protected override void endBattleState(State nextState)
	{
		base.endBattleState(nextState);
		this.MofuData.Reset(null);
	}
	#endregion
	#region Shearing sequence
	/// <summary>
	/// Refuses when either party is out of view or the mofu is already naked. In the normal branch
	/// the fleece lifts 1 unit at 0.5s, the shadow, inner body and fleece fade, and from 1.8s the
	/// fleece moves to 0.5 above the human, arriving at 2.5s.
	/// </summary>
	public bool StartShearing(HumanData humanData)
	{
		if (!IsView ||
			!humanData.IsView)
		{
			return false;
		}
		if (isNaked)
		{
			return false;
		}
		isShearing = true;
		StopWalk();
		transform.LookAt(humanData.ViewObject.transform.position);
		if (isInMonster)
		{
			animalModel.RemoveAmbients();
			monster.SetActive(true);
			AnimatorPlay("kegari_monster");
			iTween.ColorTo(kegawa, iTween.Hash(
				"a", 0.0f,
				"time", 0.5f,
				"delay", 0.2f));
		}
		else
		{
			nakami.SetActive(true);
			
			AnimatorPlay("kegari");
			iTween.MoveBy(kegawa, iTween.Hash(
				"y", 1.0f,
				"time", 0.2f,
				"delay", 0.5f,
				"easetype", iTween.EaseType.easeOutQuad));
			
			MeshRenderer meshRenderer = data.ViewObject.ShadowRenderer;
			if (meshRenderer != null)
			{
				iTween.ColorTo(meshRenderer.gameObject, iTween.Hash(
					"a", 0.0f,
					"time", 0.5f,
					"delay", 0.5f));
			}
			iTween.ColorTo(nakami, iTween.Hash(
				"a", 0.0f,
				"time", 0.4f,
				"delay", 1.4f));
			iTween.ColorTo(kegawa, iTween.Hash(
				"a", 0.0f,
				"time", 0.5f,
				"delay", 1.4f));
			Vector3 targetPos = humanData.ViewObject.transform.position;
			iTween.MoveTo(kegawa, iTween.Hash(
				"x", targetPos.x,
				"y", targetPos.y+0.5f,
				"z", targetPos.z,
				"time", 0.7f,
				"delay", 1.8f));
		}
		playAnimalSE("se_shear");
		return true;
	}
	/// <summary>
	/// Returns false once naked, so a repeated call does nothing. A player shearing a monster gets
	/// ChangeParam and a battle; a non-player just resets it. A normal shear resets with the human
	/// and hands over ItemData(600, 1) through the item-get action when it exists.
	/// </summary>
	public bool EndShearing(HumanData humanData)
	{
		if (isNaked)
		{
			return false;
		}
		isShearing = false;
		StopWalk();
		if (humanData.IsPlayer)
		{
			WorldData.Achievement.UpdateCount(AchievementData.Condition.Shear, 1);
		}
		MofuData.SetNaked();
		if (isInMonster)
		{
			if (humanData.IsPlayer)
			{
				MofuData.ChangeParam(6000);
				AreaController.Instance.CreateBattle(MatchData.Group.Mofu, humanData, data, 800);
			}
			else
			{
				MofuData.Reset(null);
			}
		}
		else
		{
			MofuData.Reset(humanData);
			ItemData itemData = new ItemData(600, 1);
			if (itemData.IsExist)
			{
				humanData.HumanObject.StartItemGetAction(itemData, true);
			}
		}
		return true;
	}
	/// <summary>
	/// Restores the monster look on returning to battle: fleece faded almost at once, inner body
	/// hidden, monster shown.
	/// </summary>
	public void ReturnBattle()
	{
		AnimatorPlay("kegari_monster");
		iTween.ColorTo(kegawa, iTween.Hash("a", 0.0f, "time", 0.01f, "delay", 0.01f));
		nakami.SetActive(false);
		monster.SetActive(true);
	}
	#endregion
}
