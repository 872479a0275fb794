/*
 * Shows a weapon in a model viewport by loading its prefabs asynchronously onto a shared display
 * object. Initialize clears any previous models, creates the display and, from the weapon's stance
 * and attribute, picks one region for the right model and one for the left. AddWeaponModel starts
 * a bundle load with a callback bound to that region. Each callback forwards to
 * weaponPrefabFinished, which instantiates the prefab, attaches it to the display's
 * "<Region>Target" child, puts it on the fixed layer and points the viewport at it. The optional
 * loaded delegate runs once for each model that finishes loading.
 */
using UnityEngine;
using System;

/// <summary>
/// 武器モデル描画クラス.
/// </summary>
public class WeaponModelDrawer : AbstractModelDrawer
{
	/// <summary>
	/// Receives this drawer after each weapon model has finished loading.
	/// </summary>
	public delegate void LoadedDelegate(WeaponModelDrawer modelDrawer);

	private LoadedDelegate loadedDelegate;
	/// <summary>
	/// The most recently instantiated weapon model. Each load overwrites it.
	/// </summary>
	private GameObject model;
	/// <summary>
	/// Display object that provides the named attach targets, and is the parent of every model that
	/// finds its target.
	/// </summary>
	private GameObject display;

	/// <summary>
	/// レイヤー.
	/// </summary>
	private int layer
	{
		// One fixed layer, used for the display, each model and the viewport.
		get { return 16; }
	}

	/// <summary>
	/// 初期化.
	/// </summary>
    public void Initialize(WeaponData weapon, LoadedDelegate loadedDelegate = null)
	{
		// Does nothing, and keeps any current models, when the weapon does not exist or no
		// viewport is set.
		if (weapon.IsExist == true && ModelViewport != null)
		{
			RemoveModel();
			beginLoad();

            display = ResourceLoad.Etc("weapon_display");
            if (display != null) {
                UnityUtility.SetLayer(display, layer);
            }

			this.loadedDelegate = loadedDelegate;

            bool isEvent = true;

            // Because isEvent is true, the event model names are used for both hands.
            string rightModelName = (!isEvent) ? weapon.RightModelName : weapon.EventRightModelName;
			// 右手
			if(string.IsNullOrEmpty(rightModelName) == false)
			{
				// The right model goes to the right-hand region of its attribute for one-handed
				// and dual-wield stances, and to the back region for two-handed ones. For example,
				// a two-handed Blow weapon uses BackBlow.
				switch (weapon.Stance)
				{
                case WeaponStance.OneHand:
                    case WeaponStance.DuelWield:
					switch (weapon.Attribute)
					{
					case WeaponAttribute.Slash:				AddWeaponModel(AnimalModel.Region.RightSlash, rightModelName); break;
					case WeaponAttribute.Blow:				AddWeaponModel(AnimalModel.Region.RightBlow, rightModelName); break;
					case WeaponAttribute.Shoot:				AddWeaponModel(AnimalModel.Region.RightShoot, rightModelName); break;
					}
					break;

                    case WeaponStance.TwoHand:
					switch (weapon.Attribute)
					{
					case WeaponAttribute.Slash:				AddWeaponModel(AnimalModel.Region.BackSlash, rightModelName); break;
					case WeaponAttribute.Blow:				AddWeaponModel(AnimalModel.Region.BackBlow, rightModelName); break;
					case WeaponAttribute.Shoot:				AddWeaponModel(AnimalModel.Region.BackShoot, rightModelName); break;
					}
					break;
				}
			}

            string leftModelName = (!isEvent) ? weapon.LeftModelName : weapon.EventLeftModelName;
            // 左手
            if (string.IsNullOrEmpty(leftModelName) == false)
			{
				// The left model goes to the plain LeftHand region for one- and two-handed
				// stances. Only dual-wield uses the attribute-specific left region, such as
				// LeftShoot.
				switch (weapon.Stance)
				{
				case WeaponStance.OneHand:
				case WeaponStance.TwoHand:	AddWeaponModel(AnimalModel.Region.LeftHand, leftModelName);		break;
                    case WeaponStance.DuelWield:
					switch (weapon.Attribute)
					{
					case WeaponAttribute.Slash:				AddWeaponModel(AnimalModel.Region.LeftSlash, leftModelName); break;
					case WeaponAttribute.Blow:				AddWeaponModel(AnimalModel.Region.LeftBlow, leftModelName); break;
					case WeaponAttribute.Shoot:				AddWeaponModel(AnimalModel.Region.LeftShoot, leftModelName); break;
					}
					break;
				}
			}
		}
    }

	/// <summary>
	/// モデル設定.
	/// </summary>
	protected override void setModel(GameObject model)
	{
		// Only forwards to the base class.
		base.setModel(model);
	}

	/// <summary>
	/// モデルを削除.
	/// </summary>
	public override void RemoveModel()
	{
		if (model != null)
		{
			Destroy(model);
			model = null;
		}
		if (display != null)
		{
			// Destroying the display also destroys any models that were parented under its
			// targets.
			Destroy(display);
			display = null;
		}
	}

	/// <summary>
	/// モデル追加.
	/// </summary>
	/// <param name="region">部位.</param>
	/// <param name="fname">ファイル名.</param>
	public void AddWeaponModel(AnimalModel.Region region, string fname)
	{
		// Empty names are ignored. A region not listed below leaves the callback null, and the
		// load request is still made.
		if (string.IsNullOrEmpty(fname) == false)
		{
			AssetBundleManager.FinishDelegate callback = null;

			switch (region)
			{
			case AnimalModel.Region.RightHand:	callback = loadRightHandWeaponPrefabFinished; break;
			case AnimalModel.Region.LeftHand:	callback = loadLeftHandWeaponPrefabFinished; break;
			case AnimalModel.Region.RightSlash:		callback = loadRightSlashWeaponPrefabFinished; break;
			case AnimalModel.Region.LeftSlash:		callback = loadLeftSlashWeaponPrefabFinished; break;
			case AnimalModel.Region.BackSlash:		callback = loadBackSlashWeaponPrefabFinished; break;
			case AnimalModel.Region.RightBlow:		callback = loadRightBlowWeaponPrefabFinished; break;
			case AnimalModel.Region.LeftBlow:		callback = loadLeftBlowWeaponPrefabFinished; break;
			case AnimalModel.Region.BackBlow:		callback = loadBackBlowWeaponPrefabFinished; break;
			case AnimalModel.Region.RightShoot:		callback = loadRightShootWeaponPrefabFinished; break;
			case AnimalModel.Region.LeftShoot:		callback = loadLeftShootWeaponPrefabFinished; break;
			case AnimalModel.Region.BackShoot:		callback = loadBackShootWeaponPrefabFinished; break;
			}

			if (callback != null)
			{
				// Each region callback is passed through latestLoad before it is handed to the
				// loader.
				callback = latestLoad(callback);
			}

			GameSystem.Instance.AssetBundleManager.LoadWeaponPrefab(fname, callback);
		}
	}


	/// <summary>
	/// prefabロード後の処理.
	/// </summary>
	private void weaponPrefabFinished(UnityEngine.Object mainAsset, AnimalModel.Region region)
	{
		// In Unity, a destroyed component compares equal to null, so a load that finishes after
		// this drawer is gone is dropped.
		if (this != null && mainAsset != null)
		{
			GameObject obj = Instantiate(mainAsset) as GameObject;

			if (obj != null)
			{
				model = obj;
                
				// The attach point is found by name, for example RightSlash becomes
				// "RightSlashTarget". Without a display or a matching child, the model stays
				// unparented where Instantiate placed it.
				string targetName = region.ToString() + "Target";
                Transform target = (display != null) ? display.transform.Find(targetName) : null;
				if (target != null)
				{
					// 貼り付け
					obj.transform.parent = target;
					obj.transform.position = target.position;
					obj.transform.eulerAngles = target.eulerAngles;
				}

                UnityUtility.SetLayer(obj, layer);
				// The viewport is set up again for each loaded model, so it ends up targeting
				// whichever model loaded last.
				ModelViewport.Initialize(null, layer);
				ModelViewport.CurrentTarget = obj.transform;
			
				// 読み終わりコールバック指定
				if (loadedDelegate != null)
				{
					loadedDelegate(this);
				}
			}
        }
	}
	
	
	/// <summary>
	/// One callback per region, because the loader's callback takes only the asset. Each one
	/// supplies its region to weaponPrefabFinished.
	/// </summary>
	private void loadRightHandWeaponPrefabFinished(UnityEngine.Object mainAsset) { weaponPrefabFinished(mainAsset, AnimalModel.Region.RightHand); }
	private void loadLeftHandWeaponPrefabFinished(UnityEngine.Object mainAsset) { weaponPrefabFinished(mainAsset, AnimalModel.Region.LeftHand); }
	private void loadRightSlashWeaponPrefabFinished(UnityEngine.Object mainAsset) { weaponPrefabFinished(mainAsset, AnimalModel.Region.RightSlash); }
	private void loadLeftSlashWeaponPrefabFinished(UnityEngine.Object mainAsset) { weaponPrefabFinished(mainAsset, AnimalModel.Region.LeftSlash); }
	private void loadBackSlashWeaponPrefabFinished(UnityEngine.Object mainAsset) { weaponPrefabFinished(mainAsset, AnimalModel.Region.BackSlash); }
	private void loadRightBlowWeaponPrefabFinished(UnityEngine.Object mainAsset) { weaponPrefabFinished(mainAsset, AnimalModel.Region.RightBlow); }
	private void loadLeftBlowWeaponPrefabFinished(UnityEngine.Object mainAsset) { weaponPrefabFinished(mainAsset, AnimalModel.Region.LeftBlow); }
	private void loadBackBlowWeaponPrefabFinished(UnityEngine.Object mainAsset) { weaponPrefabFinished(mainAsset, AnimalModel.Region.BackBlow); }
	private void loadRightShootWeaponPrefabFinished(UnityEngine.Object mainAsset) { weaponPrefabFinished(mainAsset, AnimalModel.Region.RightShoot); }
	private void loadLeftShootWeaponPrefabFinished(UnityEngine.Object mainAsset) { weaponPrefabFinished(mainAsset, AnimalModel.Region.LeftShoot); }
	private void loadBackShootWeaponPrefabFinished(UnityEngine.Object mainAsset) { weaponPrefabFinished(mainAsset, AnimalModel.Region.BackShoot); }
}
