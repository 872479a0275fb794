/*
 * Spawns a visual effect as a GameObject carrying this component. Initialize looks up the master
 * entry by name, loads the particle prefab from local resources or from an asset bundle, and
 * effectCreated parents that prefab under this object. Listed names get a language footer added to
 * the file name. When the master gives a positive duration, Update counts time and destroys the
 * object at the end. isDestoied stops a late load from attaching to an effect that has already
 * been destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

public class Effect : MonoBehaviour {
	
	#region fields
	
	// 外部パラメータ
	private MasterEffect master;
	
	// 定数宣言
	private const float fadeOutDuration = 0.5f;

	// 内部パラメータ
	private float timer;
	/// <summary>
	/// Set when the duration runs out or when Unity destroys the object. effectLoaded and
	/// effectCreated check it, so a prefab that arrives late from the asset bundle is dropped.
	/// </summary>
	private	bool isDestoied;

	//エフェクト内に台詞がある上に英語と日本語で口調が違う場合英語と日本語でファイルを分けるためリスト化しておく
	private List<string> bilingualFileList = new List<string>()
	{
			ResourceName.Effect_Call,
			ResourceName.Effect_Meal01,
			ResourceName.Effect_Meal02,
			ResourceName.Effect_Meal03,
			ResourceName.Effect_Meal04,
			ResourceName.Effect_Meal05,
			ResourceName.Effect_Meal06
	};
	#endregion
	
	#region properties
	
	private float duration
	{
			// With no master entry, each property falls back to its default, so a duration of 0
			// means Update never expires the effect.
			get { return (this.master != null) ? this.master.Duration : 0.0f; }
	}
	
	public bool IsChild
	{
		get { return (this.master != null) ? this.master.IsChild : false; }
	}

	public bool IsFadeOut
	{
		get { return (this.master != null) ? this.master.IsFadeOut : false; }
	}

	private string se
	{
		get { return (this.master != null) ? this.master.SE : null; }
	}
	
	private float seDelay
	{
		get { return (this.master != null) ? this.master.SeDelay : 0.0f; }
	}

	public float Timer
	{
		get { return this.timer; }
	}

	#endregion

	#region methods
	
	private void Update()
	{
		if (this.isDestoied == false)
		{
			if (this.duration > 0.0f)
			{
				this.timer += Time.deltaTime;
				
				float endTime = this.duration;
				
				// For example, with duration 2.0 and frames of about 1/60 s, the timer reaches 2.0
				// after roughly 120 frames and the object is destroyed.
				if (this.timer >= endTime)
				{
					this.isDestoied = true;

					GameObject.Destroy(this.gameObject);
				}
			}
		}
	}
	
	private void OnDestroy()
	{
		this.isDestoied = true;
	}
	
	/// <summary>
	/// エフェクト生成
	/// </summary>
	public static Effect Create(string effectName, int layer = 10, Transform parent = null)
	{
		if (effectName != null)
		{
			GameObject o = new GameObject(effectName);
			if (o != null)
			{
				Effect effect = o.AddComponent<Effect>();
				if (effect != null)
				{
					effect.Initialize(effectName, layer, parent);
					return effect;
				}
			}
		}
		
		return null;
	}

	public static void PreLoad(string effectName, int layer = 10)
	{
		if (effectName != null)
		{
			GameObject o = new GameObject(effectName);
			if (o != null)
			{
				Effect effect = o.AddComponent<Effect>();
				if (effect != null)
				{
					effect.Initialize(effectName, layer, null);
					// Destroying right after Initialize leaves nothing on screen. OnDestroy then
					// sets isDestoied, so an asynchronous load that finishes later is discarded.
					Object.Destroy(o);
				}
			}
		}
	}
	
	public void Initialize(string effectName, int layer = 10, Transform parent = null)
	{
		this.isDestoied = false;
		
		// データ取得
		this.master = (Master.Effect != null) ? Master.Effect.Find(f => effectName.Equals(f.Name)) : null;
		
		// パーティクル取得
		string fileName = effectName;
		if (bilingualFileList.Contains(effectName) == true)
		{
			fileName += LanguageSettings.ResourceFooter;
		}
		GameObject o = ResourceLoad.Effect(fileName);
		
		if (o != null)
		{
			this.effectCreated(o);
		}
		else
		{
			GameSystem.Instance.AssetBundleManager.LoadEffectPrefab(
					fileName,
					this.effectLoaded
			);
		}
		
		// The layer is set before any asynchronous prefab arrives because effectCreated copies
		// this object's layer onto the prefab.
		UnityUtility.SetLayer(this.gameObject, layer);
		
		// 子属性のときは親に設定
		if (this.IsChild == true && parent != null)
		{
			this.name = effectName;
			transform.parent = parent;
			transform.localPosition = Vector3.zero;
			transform.localEulerAngles = Vector3.zero;
		}
	}
	
	private void effectLoaded(Object mainAsset)
	{
		// this != null uses Unity's overloaded equality, so it is false once the component has
		// been destroyed.
		if (this != null && !this.isDestoied && mainAsset != null)
		{
			GameObject o = Instantiate(mainAsset) as GameObject;
			if (o != null)
			{
				this.effectCreated(o);
			}
		}
	}
	
	private void effectCreated(GameObject go)
	{
		if (go == null || this == null || this.isDestoied == true)
		{
			return;
		}
		
		go.transform.parent = this.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localEulerAngles = Vector3.zero;
		
		UnityUtility.SetLayer(go, this.gameObject.layer);
		
		// フェードアウト
		if (this.IsFadeOut == true)
		{
			FadeoutEffect fadeoutEffect = go.AddComponent<FadeoutEffect>();
			if (fadeoutEffect != null)
			{
				// パーティクルの時間が短かったら短くする
				fadeoutEffect.Time = UnityUtility.Range(0.0f, fadeOutDuration, this.duration);
				// Delay plus Time equals duration, so the fade ends when Update destroys the
				// effect. For example, if Time is 0.5 on a 2 s effect, the fade starts at 1.5 s.
				fadeoutEffect.Delay = this.duration - fadeoutEffect.Time;
			}
		}
		
		// SEの設定
		if (string.IsNullOrEmpty(this.se) == false)
		{
			AudioSystemPlaySE audioSystemPlaySE = this.gameObject.AddComponent<AudioSystemPlaySE>();
			if (audioSystemPlaySE != null)
			{
				audioSystemPlaySE.SEName = this.se;
				audioSystemPlaySE.DelayTime = this.seDelay;
			}
		}
	}

	#endregion
}
