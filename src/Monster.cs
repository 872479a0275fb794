/*
 * Spawns and animates a hostile Animal: Create loads a base object picked by scale size and
 * initializes the component, and the battle hooks fade its body in and out. Fade-out gives the
 * body a gray material when the model has no body color material, tweens alpha to 0 over one
 * second, turns off the shadow and capsule collider, and one second later erases the animal's view
 * from WorldData. Fade-in puts back the cached original material and turns the shadow and collider
 * on again. The isFadeOut flag stops either fade from running twice in a row.
 */
using UnityEngine;

public class Monster : Animal
{
	/// <summary>
	/// True between a fade-out and the next fade-in, and checked by both so neither repeats.
	/// </summary>
	bool isFadeOut;
	MeshCollider meshCollider;
	Material originalMaterial;
	public static Monster Create(MonsterData data,Vector3 position,InitializedDelegate initializedDelegate=null)
	{
		// The prefab name is "Monster" followed by the data's scale size, and a failed load makes
		// Create return null.
		GameObject obj = ResourceLoad.CharacterBase("Monster"+data.GetScaleSize);
		if(obj != null)
		{
			obj.transform.position = position;
			Monster behaviour = obj.GetComponent<Monster>();
			if(behaviour == null)
				behaviour = obj.AddComponent<Monster>();
			behaviour.Initialize(data,initializedDelegate);
			return behaviour;
		}
		return null;
	}
	public MonsterData MonsterData{get{return data.GetMonster;}}
	public bool IsFadeOut{get{return isFadeOut;}}

	protected override void setModel (GameObject model)
	{
		base.setModel (model);
		SkinnedMeshRenderer bodyRenderer = this.AnimalModel.FindBodyRenderer();
		if(bodyRenderer != null)
		{
			// Cached so fadeInAnimation can restore the material that fadeOutAnimation replaces.
			originalMaterial = bodyRenderer.material;
		}
		meshCollider = gameObject.AddComponent<MeshCollider>();
		if(meshCollider != null)
		{
			meshCollider.sharedMesh = model.GetComponentInChildren<SkinnedMeshRenderer>().sharedMesh;
		}
		if(meshCollider != null)
		{
			Destroy(meshCollider);
			meshCollider = null;
		}
	}

	void fadeOutAnimation()
	{
		if(isFadeOut == false && Model != null && Model.activeSelf == true)
		{
			SkinnedMeshRenderer bodyRenderer = this.AnimalModel.FindBodyRenderer();
			if(bodyRenderer != null)
			{
				if(this.AnimalModel.IsExistBodyColorMaterial == false)
				{
					// Only models without a body color material get this gray material, and its
					// main texture is copied from the current one.
					var shader = Shader.Find("Custom/MonsterBody");
					Material setMat = new Material(shader);
					setMat.color = Color.gray;
					setMat.mainTexture = bodyRenderer.material.mainTexture;
					bodyRenderer.material = setMat;
				}
				iTween.ColorTo(bodyRenderer.gameObject,iTween.Hash(
					"r",1f,"g",1f,"b",1f,"a",0f,
					"time",1f
					));
				// The one-second delay matches the tween, so the view is erased only after the
				// body has faded out.
				Invoke("fadeFinished",1);
				SetShadowEnabled(false);
				if(meshCollider != null)
					meshCollider.enabled = false;
				CapsuleCollider characterCollider = gameObject.GetComponent<CapsuleCollider>();
				if(characterCollider != null)
					characterCollider.enabled = false;
				isFadeOut = true;
			}
		}
	}

	void fadeFinished()
	{
		WorldData.EraseAnimalView(data);
	}

	void fadeInAnimation()
	{
		if(isFadeOut == true && Model != null && Model.activeSelf == true)
		{
			SkinnedMeshRenderer bodyRenderer = this.AnimalModel.FindBodyRenderer();
			if(bodyRenderer != null)
			{
				if(this.AnimalModel.IsExistBodyColorMaterial == false && originalMaterial != null)
				{
					bodyRenderer.material = originalMaterial;
				}
				iTween.ColorTo(bodyRenderer.gameObject,iTween.Hash(
					"r",1f,"g",1f,"b",1f,"a",1f,
					"time",1f
					));
				SetShadowEnabled(true);
				CapsuleCollider characterCollider = gameObject.GetComponent<CapsuleCollider>();
				if(characterCollider != null)
					characterCollider.enabled = true;
				isFadeOut = false;
			}
		}
	}

	public override void DieAnimation (bool isTransition)
	{
		base.DieAnimation (isTransition);
		fadeOutAnimation();
		// The death sound plays only on a transition, and enemy types outside these four cases
		// play none.
		if(isTransition == true)
		{
			string se = null;
			switch(this.MonsterData.EnemyType)
			{
				case EnemyType.Beast: se = "se_beastdeath";break;
				case EnemyType.Plant: se = "se_plantdeath";break;
				case EnemyType.Robot: se = "se_robodeath";break;
				case EnemyType.Deamon: se = "se_daemondeath";break;
			}
			if(se != null)
			{
				GameSystem.Instance.AudioManager.PlaySE(se);
			}
		}
	}

	public override void BattleStartAnimation (MatchData.Group matchGroup)
	{
		base.BattleStartAnimation(matchGroup);
		fadeInAnimation();
	}

	public override void BattleEndAnimation ()
	{
		base.BattleEndAnimation ();
		RemoveWeapon();
		fadeOutAnimation();
	}

	public void EscapeAnimation()
	{
		// A random 0 to 1 second delay staggers each escaping monster, and BattleEndAnimation
		// fires at that same delay, so its one-second fade-out runs alongside the move and spin.
		float delay = Random.Range(0.0f,1.0f);
		iTween.MoveTo(gameObject,iTween.Hash(
			"z",transform.position.z+10,
			"time",1f,
			"delay",delay,
			"easetype",iTween.EaseType.easeInOutQuad
			));
		iTween.RotateTo(gameObject,iTween.Hash(
			"y",360f,
			"time",0.5f,
			"delay",delay,
			"easetype",iTween.EaseType.easeInQuad
			));
		Invoke("BattleEndAnimation",delay);
	}
}
