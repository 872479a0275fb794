/*
 * Destroys its own GameObject deadTime seconds after the component awakes.
 */
using UnityEngine;

public class DestroyEffect : MonoBehaviour {
	public float deadTime;

	void Awake(){
		Destroy(gameObject, deadTime);
	}
}
