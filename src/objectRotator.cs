/*
 * Rotates the object about its own Y axis by _rotateSpeed degrees per physics step; at a 0.02 s
 * step, 0.01 gives 0.5 degrees per second.
 */
using UnityEngine;

public class objectRotator : MonoBehaviour
{
    [SerializeField]
    private float _rotateSpeed = 0.01f;

	// -------------------------------------------------------------------------
	// メソッド
	// -------------------------------------------------------------------------

	void FixedUpdate()
	{
		transform.Rotate(new Vector3(0f, _rotateSpeed, 0f));
	}
}
