using UnityEngine;

/// <summary>
/// 会話パネルで、キャラクターの顔を写すカメラ.
/// </summary>
public class FaceCamera : MonoBehaviour
{
	private Camera faceCamera;

	public Camera Camera { get { return faceCamera; } }

	/// <summary>
	/// Hangs the camera in front of the model's face, turned to the side the speaker stands on. Big
	/// animals are filmed from farther away than humans.
	/// </summary>
	public void Initialize(AnimalModel model, Animal.FaceAngle angle, AnimalData.TribeCode tribe, WorldData.Layer layer, CameraClearFlags clearFlags)
	{
		faceCamera = GetComponent<Camera>();
		if (faceCamera == null) {
			faceCamera = gameObject.AddComponent<Camera>();
		}
		faceCamera.clearFlags = clearFlags;
		faceCamera.cullingMask = 1 << (int)layer;
		gameObject.layer = (int)layer;

		Transform face = model.FaceTarget;
		if (face == null) {
			face = model.RootModel.transform;
		}
		bool isHumanSize = (tribe == AnimalData.TribeCode.Human || tribe == AnimalData.TribeCode.Steward || tribe == AnimalData.TribeCode.Imu);
		float distance = isHumanSize ? 1.0f : 2.5f;
		float yaw = (angle == Animal.FaceAngle.TalkRight) ? -25f : 25f;

		transform.parent = face;
		transform.localPosition = Quaternion.Euler(0f, yaw, 0f) * Vector3.forward * distance;
		transform.LookAt(face.position);
	}
}
