/*
 * Places a camera around a target transform for skill effects and moves it again every LateUpdate,
 * after the target has moved for the frame. Initialize uses a child camera or adds one to this
 * object; until it runs, the target is null and LateUpdate does nothing.
 */
using UnityEngine;

/// <summary>
/// スキル演出のカメラ. 攻撃するキャラクターのカメラ基準点を、スキルごとの向きから写す.
/// </summary>
public class SkillCamera : MonoBehaviour
{
	/// スキルのカメラの向き（マスターの camera_type）.
	public enum Types
	{
		None,
		Front,
		Back,
		Right,
		Left,
		Top,
	}

	private Types type;
	private Transform target;
	private Camera skillCamera;

	public Camera Camera { get { return skillCamera; } }

	public void Initialize(Types type, Transform target)
	{
		this.type = type;
		this.target = target;
		skillCamera = GetComponentInChildren<Camera>();
		if (skillCamera == null) {
			skillCamera = gameObject.AddComponent<Camera>();
		}
		updatePosition();
	}

	void LateUpdate()
	{
		updatePosition();
	}

	/// The camera follows the target, placed by the target's own facing.
	private void updatePosition()
	{
		if (target == null) {
			return;
		}
		Vector3 offset;
		switch (type) {
		case Types.Back:	offset = new Vector3(0f, 1.0f, -3.0f); break;
		case Types.Right:	offset = new Vector3(3.0f, 1.0f, 0f); break;
		case Types.Left:	offset = new Vector3(-3.0f, 1.0f, 0f); break;
		case Types.Top:		offset = new Vector3(0f, 4.0f, -1.0f); break;
		// None and Front share this case, 3 units ahead of the target in its own space, so the
		// camera looks back at the target's front.
		default:			offset = new Vector3(0f, 1.0f, 3.0f); break;
		}
		transform.position = target.position + target.rotation * offset;
		transform.LookAt(target.position);
	}
}
