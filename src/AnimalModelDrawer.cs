/*
 * Shows one animal model in a model viewport, building it through an AnimalModel component that is
 * added on demand, and lets rotation buttons and callers turn it and play motions. Either
 * Initialize overload resets the viewport, ensures the AnimalModel exists and stores the loaded
 * delegate before asking AnimalModel to create the model. When creation calls back,
 * animalModelLoaded sets the root model, points the viewport at it, wires the rotation buttons and
 * then calls the delegate. The rotation buttons are wired only in that callback, and only when a
 * root model came back.
 */
using System;
using UnityEngine;


/// <summary>動物モデル表示</summary>
public class AnimalModelDrawer : AbstractModelDrawer
{
	/// <summary>モデル取得時のデリゲート</summary>
	public delegate void LoadedDelegate(AnimalModelDrawer modelDrawer);


	/// <summary>動物モデルローディング時のデリゲート</summary>
	protected LoadedDelegate	loadedDelegate = null;
	/// <summary>動物モデル</summary>
	protected AnimalModel		animalModel = null;
	/// <summary>左回転ボタン</summary>
	public LongPressButton		LeftRotationButton = null;
	/// <summary>右回転ボタン</summary>
	public LongPressButton		RightRotationButton = null;


	/// <summary>動物モデル</summary>
	public AnimalModel AnimalModel { get { return animalModel; } }
	/// <summary>ルートモデル</summary>
	private GameObject model { get { return (animalModel != null) ? animalModel.RootModel : null; } }
	/// <summary>ルートモデル</summary>
	public GameObject Model { get { return model; } }
	/// <summary>ビューポイント</summary>
	public Transform ModelFaceTarget { get { return (animalModel != null) ? animalModel.FaceTarget : null; } }
	/// <summary>モデルのロードが完了しているか</summary>
	public bool IsLoadedModel { get { return (animalModel != null) ? animalModel.IsLoadedModel : false; } }
	/// <summary>アニメーター</summary>
	private Animator animator { get { return (animalModel != null) ? animalModel.Animator : null; } }


	/// <summary>モーション再生</summary>
	public void PlayMotion(string animationName, int layer = -1)
	{
		if(animator != null)
			animator.Play(animationName, layer);
	}

	/// <summary>モーション停止</summary>
	public void StopMotion()
	{
		// Freezes the current pose by setting the animator speed to zero; the playing state itself
		// is left as it is.
		if(animator != null)
			animator.speed = 0f;
	}


	/// <summary>くりこんポーズアニメーションのランダム取得</summary>
	public string GetRandomGachaPoseMotionName()
	{
		// The integer Random.Range excludes its upper bound, so the result runs from GachaPose01
		// to GachaPose11; D2 pads to two digits, e.g. 7 becomes GachaPose07.
		return string.Format("GachaPose{0:D2}", UnityEngine.Random.Range(1, 12));
	}

	/// <summary>くりこんポーズアニメーションの再生</summary>
	public string PlayGachaPoseMotion(string motionName)
	{
		PlayMotion(motionName);
		// Returns the name it was given, so callers of the random overload learn which pose was
		// chosen.
		return motionName;
	}

	/// <summary>くりこんポーズアニメーションをランダム再生</summary>
	public string PlayGachaPoseMotion()
	{
		return PlayGachaPoseMotion(GetRandomGachaPoseMotionName());
	}


	/// <summary>初期化</summary>
	public virtual void Initialize(AnimalData ad, LoadedDelegate loadedDelegate = null)
	{
		// A null animal or a missing viewport returns before anything changes, so the previous
		// model and delegate stay in place.
		if(ad == null)
			return;
		if(ModelViewport == null)
			return;

		ModelViewport.Initialize(null, 15);

		initModel();

		this.loadedDelegate = loadedDelegate;

		// A nonzero ViewCostumeId hands off to the costume overload, which repeats the viewport
		// and model setup and builds from the costume with the animal's accessory and body color;
		// otherwise the model is built from the animal's model and texture names.
		if(ad.ViewCostumeId != 0)
			Initialize(ad.ViewCostumeId, ad.Accessory, ad.BodyColor, loadedDelegate);
		else if(animalModel != null)
			animalModel.CreateModel(ad.ModelName, ad.TextureName, animalModelLoaded, ad.Accessory, ad.BodyColor);
	}

	/// <summary>初期化</summary>
	public void Initialize(uint costumeId, AccessoryData accessoryData = null, byte bodyColor = 0, LoadedDelegate loadedDelegate = null)
	{
		if(ModelViewport == null)
			return;

		ModelViewport.Initialize(null, 15);

		initModel();

		this.loadedDelegate = loadedDelegate;

		if(animalModel != null)
			animalModel.CreateModel(costumeId, animalModelLoaded, accessoryData, bodyColor);
	}


	/// <summary>モデルロードの終了</summary>
	protected void initialize(GameObject model)
	{
		// setModel runs before this.model is read, because model comes from AnimalModel.RootModel
		// and setModel passes the new object on through SetRootModel.
		setModel(model);

		if(this.model != null)
		{
			if(ModelViewport != null)
				ModelViewport.CurrentTarget = this.model.transform;
			initializeRotationButton();
		}
	}

	/// <summary>モデルロードの終了</summary>
	private void animalModelLoaded(GameObject model)
	{
		// The viewport target and buttons are set before the delegate runs, so a delegate sees
		// them already prepared whenever a model was loaded.
		initialize(model);

		if(loadedDelegate != null)
			loadedDelegate(this);
	}


	/// <summary>モデルの初期化</summary>
	protected virtual void initModel()
	{
		// Added only once per GameObject and reused by later Initialize calls.
		if(animalModel == null)
			animalModel = gameObject.AddComponent<AnimalModel>();
	}

	/// <summary>モデルのセット</summary>
	protected override void setModel(GameObject model)
	{
		base.setModel(model);

		if(animalModel != null)
			animalModel.SetRootModel(model);
	}

	/// <summary>モデルの削除</summary>
	public override void RemoveModel()
	{
		if(animalModel != null)
			animalModel.RemoveModel();
	}

	/// <summary>回転ボタン初期化</summary>
	private void initializeRotationButton()
	{
		// The button receives this GameObject and the names of the private press and rotation
		// methods below; these strings are the only references to those methods in this class.
		if(LeftRotationButton != null)
			LeftRotationButton.Initialize(gameObject, "leftRotationButtonPress", "leftRotationModel", 0.02f);
		if(RightRotationButton != null)
			RightRotationButton.Initialize(gameObject, "rightRotationButtonPress", "rightRotationModel", 0.02f);
	}

	/// <summary>回転ボタン表示切替</summary>
	public void RotationButtonSetActive(bool isActive)
	{
		if(LeftRotationButton != null)
			LeftRotationButton.gameObject.SetActive(isActive);
		if(RightRotationButton != null)
			RightRotationButton.gameObject.SetActive(isActive);
	}

	/// <summary>モデルを左回転</summary>
	private void leftRotationModel()
	{
		if(model != null)
		{
			// Each call adds 10 degrees about Y; rightRotationModel subtracts the same amount.
			var euler = model.transform.eulerAngles + new Vector3(0f, 10f, 0f);
			model.transform.eulerAngles = euler;
		}
	}

	/// <summary>モデルを右回転</summary>
	private void rightRotationModel()
	{
		if(model != null)
		{
			var euler = model.transform.eulerAngles + new Vector3(0f, -10f, 0f);
			model.transform.eulerAngles = euler;
		}
	}

	/// <summary>左回転ボタンの押下</summary>
	private void leftRotationButtonPress()
	{
		GameSystem.Instance.AudioManager.PlaySE("se_loop");
	}

	/// <summary>右回転ボタンの押下</summary>
	private void rightRotationButtonPress()
	{
		GameSystem.Instance.AudioManager.PlaySE("se_loop");
	}


	/// <summary>モデルの向きを設定</summary>
	public void SetAngle(Vector3 angle)
	{
		if(model != null)
		{
			// Sets the world-space euler angles outright, replacing any turn made with the
			// rotation buttons.
			model.transform.eulerAngles = angle;
		}
	}
}
