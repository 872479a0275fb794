using UnityEngine;

public class AbstractModelDrawer : MonoBehaviour {
	public WidgetViewport ModelViewport;

	private GameObject models;
	private int loadGeneration;
	
	public void SetEnabled(bool enabled) {
		this.enabled = enabled;
		if(ModelViewport != null) {
			ModelViewport.enabled = enabled;
		}
	}
	
	private void OnEnable() {
		if(ModelViewport != null) {
			ModelViewport.enabled = true;
		}
	}
	
	private void OnDisable() {
		if(ModelViewport != null) {
			ModelViewport.enabled = false;
		}
	}
	
	private void OnDestroy() {
		RemoveModel();
	}
	
	/// <summary>
	/// カメラターゲット設定
	/// </summary>
	/// <param name="target">Target.</param>
	public void SetCameraTarget(Transform target) {
		if(ModelViewport != null) {
			ModelViewport.CurrentTarget = target;
		}
	}
	
	/// <summary>
	/// モデル設定
	/// </summary>
	/// <param name="model">Model.</param>
	virtual protected void setModel(GameObject model) {
		if(model != null) {
			if(models == null) {
				GameObject obj = GameObject.Find("Models");
				if(obj == null) {
					obj = new GameObject("Models");
					// The shared "Models" root is placed at a fixed position away from the normal
					// scene, so preview models stay out of the main camera's view.
					obj.transform.position = GameSystem.SubspacePosition2;
				}
				models = obj;
			}
			model.transform.parent = models.transform;
			Vector3 pos = Vector3.zero;
			int i = 0;
			// Finds the first height, in steps of 100, that no child already uses. The scan
			// restarts from the first child after each bump. The new model is itself a child at
			// this point, so its old local height also counts as taken.
			while(i < models.transform.childCount){
				Transform childTransform = models.transform.GetChild(i);
				if(childTransform != null) {
					if(pos.y == childTransform.localPosition.y) {
						pos.y += 100f;
						i = 0;
						continue;
					}
				}
				i++;
			}
			model.transform.localPosition = pos;
		}
	}
	
	/// <summary>
	/// モデル削除
	/// </summary>
	virtual public void RemoveModel() {
		
	}

	/// <summary>
	/// Starts a new model: the loads that an earlier one asked for are dropped when they finish.
	/// </summary>
	protected void beginLoad() {
		loadGeneration++;
	}

	/// <summary>
	/// Wraps a load's finish callback so that it runs only when no later beginLoad has come.
	/// </summary>
	protected AssetBundleManager.FinishDelegate latestLoad(AssetBundleManager.FinishDelegate finished) {
		int generation = loadGeneration;
		return (asset) => { if (generation == loadGeneration) finished(asset); };
	}
}
