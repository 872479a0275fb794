/*
 * Moves the camera rig in LateUpdate toward a target point plus an offset that depends on the
 * state. The offset is wider while choosing commands and closer while attacking, and the rig does
 * not move once the state is fixed. Nothing happens until Initialize supplies a panel. Shake is
 * applied to the camera's local position, on top of the rig's follow motion.
 */
using UnityEngine;

/// <summary>
/// 戦闘のカメラ. コマンド選択中は行動するキャラクターを、攻撃中は攻撃の中心を追い、勝ち負けが決まると止まる.
/// </summary>
public class BattleCamera : MonoBehaviour
{
	private enum state
	{
		Command,
		Attack,
		Fixed,
	}

	private static readonly Vector3 commandOffset = new Vector3(0f, 3.0f, -6.0f);
	private static readonly Vector3 attackOffset = new Vector3(0f, 2.0f, -4.0f);
	private const float followSpeed = 4.0f;

	private BattlePanel battlePanel;
	private Camera battleCamera;
	private Camera mainCamera;
	private bool cameraEnabled = true;
	private state currentState = state.Command;
	private Vector3 targetPosition;
	private float shakeRange;
	private float shakeDecay;

	public Camera Camera { get { return battleCamera; } }

	/// 戦闘の前のメインカメラ（戦闘の後に戻す）.
	public Camera MainCamera { get { return mainCamera; } }

	/// false のときはカメラを動かさない.
	public bool CameraEnabled {
		get { return cameraEnabled; }
		set { cameraEnabled = value; }
	}

	/// <summary>
	/// Starts where the main camera stands, so the view does not jump when the battle begins.
	/// </summary>
	public void Initialize(BattlePanel battlePanel, Camera mainCamera)
	{
		this.battlePanel = battlePanel;
		this.mainCamera = mainCamera;
		// Uses a child camera if there is one. Otherwise it adds a Camera to this object itself.
		battleCamera = GetComponentInChildren<Camera>();
		if (battleCamera == null) {
			battleCamera = gameObject.AddComponent<Camera>();
		}
		if (mainCamera != null) {
			transform.position = mainCamera.transform.position;
			transform.rotation = mainCamera.transform.rotation;
		}
	}

	public void SetCameraTargetPosition(Vector3 position)
	{
		targetPosition = position;
	}

	public void SetCommandState()
	{
		currentState = state.Command;
	}

	public void SetAttackState()
	{
		currentState = state.Attack;
	}

	// 勝ち負けが決まったらカメラ固定
	public void SetWin()
	{
		currentState = state.Fixed;
	}

	public void SetLose()
	{
		currentState = state.Fixed;
	}

	/// 揺れ幅 range から毎フレーム decay ずつ小さくなって止まる.
	public void StartShake(float range, float decay)
	{
		shakeRange = range;
		shakeDecay = decay;
	}

	void LateUpdate()
	{
		if (!cameraEnabled || battlePanel == null) {
			return;
		}
		if (currentState != state.Fixed) {
			Vector3 offset = (currentState == state.Attack) ? attackOffset : commandOffset;
			Vector3 goal = targetPosition + offset;
			// Eases toward the goal by deltaTime times 4, clamped to 1. At 60 fps each frame
			// closes about 6.7% of the remaining gap, and a frame of 0.25 s or longer jumps
			// straight to the goal.
			transform.position = Vector3.Lerp(transform.position, goal, Mathf.Clamp01(Time.deltaTime * followSpeed));
			transform.LookAt(targetPosition + Vector3.up);
		}
		if (shakeRange > 0f) {
			battleCamera.transform.localPosition = Random.insideUnitSphere * shakeRange;
			// Decay is taken off once per frame, not per second. A range of 0.5 with a decay of
			// 0.1 shakes for about five frames, after which the camera returns to its local
			// origin.
			shakeRange -= shakeDecay;
			if (shakeRange <= 0f) {
				shakeRange = 0f;
				battleCamera.transform.localPosition = Vector3.zero;
			}
		}
	}
}
