/*
 * Loads an interior prefab from an asset bundle and shows it on a display stand in the model
 * viewport. Initialize clears any previous objects, loads the display and requests the prefab.
 * loadPrefabFinished then instantiates the prefab, places it under the display child named after
 * the interior type plus "Target", puts both on one render layer, points the viewport at the
 * display and fires the optional loaded callback.
 */
using UnityEngine;

public class InteriorModelDrawer : AbstractModelDrawer
{
	public delegate void LoadedDelegate( InteriorModelDrawer modelDrawer);

	private LoadedDelegate	loadedDelegate;

	private GameObject model = null;
	private GameObject display = null;
	private MasterInterior interior = null;
	
	private int layer{ get{ return 16; } }

	public void Initialize(MasterInterior interior, LoadedDelegate loadedDelegate = null)
	{
		// With a null interior or no ModelViewport nothing happens, and any earlier model stays.
		if (interior != null) {
			this.interior = interior;
			if (ModelViewport != null) {
				// The previous model and display are destroyed before a new load, so repeated
				// calls do not stack objects.
				RemoveModel();
				beginLoad();

				display = ResourceLoad.Etc("interior_display");
				if (display != null) {
					UnityUtility.SetLayer(display, layer);
				}

				this.loadedDelegate = loadedDelegate;
				//アセットバンドル読み込み
				GameSystem.Instance.AssetBundleManager.LoadInteriorPrefab( interior.PrefabName, latestLoad(this.loadPrefabFinished));
			}
		}
	}

	protected override void setModel(GameObject model)
	{
		base.setModel(model);
	}

	public override void RemoveModel()
	{
		if (model != null) {
			Destroy(model);
			model = null;
		}

		if (display != null) {
			Destroy(display);
			display = null;
		}
	}

	void loadPrefabFinished( UnityEngine.Object mainAsset)
	{
		//インスタンス生成
		if( this != null && mainAsset != null) {
			GameObject go = Instantiate( mainAsset) as GameObject;
			if (go != null) {
				model = go;
				// For example, an InteriorType named Table looks for a child named "TableTarget".
				var targetName = interior.InteriorType.ToString() + "Target";
				Transform target = display != null ? display.transform.Find(targetName) : null;
				// Without a matching target, the model keeps the transform it was instantiated
				// with and is not parented to the display.
				if (target != null) {
					go.transform.parent = target;
					go.transform.position = target.position;
					go.transform.eulerAngles = target.eulerAngles;
					go.transform.localScale = Vector3.one;
				}
				UnityUtility.SetLayer(go, layer);
				ModelViewport.Initialize(null, layer);
				ModelViewport.CurrentTarget = display.transform;

				if( loadedDelegate != null) {
					loadedDelegate( this);
				}
			}
		}
	}
}
