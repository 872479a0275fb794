/*
 * Keeps a flat sprite facing a camera by copying its rotation every frame, preferring the camera
 * given to SetTarget and otherwise using Camera.main.
 */
using UnityEngine;

/// <summary>
/// 板ポリゴン（アイテム、2Dの作物）をいつもカメラに向ける.
/// </summary>
public class LookAtCamera : MonoBehaviour
{
	private Camera target;

	/// 向けるカメラ（会話やイベントのカメラ）. null ならメインカメラ.
	public void SetTarget(Camera camera)
	{
		target = camera;
	}

	void LateUpdate()
	{
		Camera camera = (target != null) ? target : Camera.main;
		if (camera != null) {
			transform.rotation = camera.transform.rotation;
		}
	}
}
