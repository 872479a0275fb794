/*
 * Drives a camera that frames one target from a fixed offset and angle, so a 3D model can appear
 * inside the UI. Initialize supplies or creates the camera and limits it to one layer. The camera
 * is placed again whenever the target changes and on every LateUpdate, and it is enabled and
 * disabled along with this component.
 */
using UnityEngine;

/// <summary>
/// UI の中に3Dモデルを映す窓. 専用のカメラを対象の前に置く.
/// </summary>
public class WidgetViewport : MonoBehaviour
{
	/// <summary>
	/// 対象から見たカメラの位置
	/// </summary>
	public Vector3 CameraDirection = new Vector3(0f, 1f, 5f);
	/// <summary>
	/// カメラの向き
	/// </summary>
	public Vector3 CameraAngle = new Vector3(0f, 180f, 0f);
	public float CameraFieldOfView = 10f;

	private Camera currentCamera;
	private Transform currentTarget;

	public Camera CurrentCamera
	{
		get { return currentCamera; }
	}

	/// <summary>
	/// 映す対象
	/// </summary>
	public Transform CurrentTarget
	{
		get { return currentTarget; }
		set
		{
			currentTarget = value;
			UpdateCamera();
		}
	}

	/// <summary>
	/// 初期化. カメラがなければ作る.
	/// </summary>
	/// <param name="camera">使うカメラ(null なら作る)</param>
	/// <param name="layer">映すレイヤー</param>
	public void Initialize(Camera camera, int layer)
	{
		if (camera == null)
		{
			// Reuses the camera from an earlier call, so calling Initialize again with null makes
			// no second camera.
			if (currentCamera == null)
			{
				GameObject obj = new GameObject("ViewportCamera");
				obj.transform.parent = transform;
				camera = obj.AddComponent<Camera>();
			}
			else
			{
				camera = currentCamera;
			}
		}
		currentCamera = camera;
		// Only the given layer is drawn: layer 8 gives the mask 256.
		currentCamera.cullingMask = 1 << layer;
		UpdateCamera();
	}

	/// <summary>
	/// 窓の範囲を二つの印で決める(窓は印の真ん中)
	/// </summary>
	public void InitializeViewport(Transform topLeft, Transform bottomRight)
	{
		if (topLeft != null && bottomRight != null)
		{
			transform.position = (topLeft.position + bottomRight.position) * 0.5f;
		}
		UpdateCamera();
	}

	/// <summary>
	/// カメラを対象に合わせる
	/// </summary>
	public void UpdateCamera()
	{
		if (currentCamera == null)
		{
			return;
		}
		currentCamera.fieldOfView = CameraFieldOfView;
		if (currentTarget != null)
		{
			// The camera is not aimed at the target; it sits at the target plus CameraDirection
			// and faces the fixed CameraAngle. With the defaults it sits 1 up and 5 along +z,
			// turned 180 degrees to look back along -z at the target.
			currentCamera.transform.position = currentTarget.position + CameraDirection;
			currentCamera.transform.eulerAngles = CameraAngle;
		}
	}

	void OnEnable()
	{
		if (currentCamera != null)
		{
			currentCamera.enabled = true;
		}
	}

	void OnDisable()
	{
		if (currentCamera != null)
		{
			currentCamera.enabled = false;
		}
	}

	void LateUpdate()
	{
		UpdateCamera();
	}
}
