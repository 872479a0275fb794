using UnityEngine;

/// <summary>
/// タッチ情報（touchEventで送られる）
/// </summary>
public class TouchData {
	/// <summary>
	/// タッチの状態
	/// </summary>
	public TouchPhase TouchPhase;
	/// <summary>
	/// タッチした地点のワールド座標
	/// </summary>
	public Vector3 HitPosition;
}
