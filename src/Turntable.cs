/*
 * Adds 0.1 degrees of yaw each rendered frame, 6 degrees per second at 60 fps.
 */
using UnityEngine;

public class Turntable : MonoBehaviour
{

	private Vector3 rot;

	void Start(){
		rot = transform.eulerAngles;
	}
	void Update ()
	{
		rot.y += 0.1f;
		transform.eulerAngles = rot;
	}
}
