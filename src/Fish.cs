/*
 * Wanders the object near its spawn point while Swiming is set. Once the transform has exactly
 * reached the last target, it tweens with iTween to a random point within 3 units horizontally.
 * The Animator speed follows the distance moved since the previous frame.
 */
using UnityEngine;

public class Fish : MonoBehaviour
{
	private Vector3 position;
	private Vector3 prevPos;
	private Vector3 startPos;
	private Animator animator;
	public bool Swiming;

	void Awake()
	{
		this.position = this.transform.position;
		this.prevPos = this.position;
		this.startPos = this.position;
		this.animator = transform.GetComponent<Animator>();
		this.animator.SetFloat("speed",1f);
	}

	void Update()
	{
		float speed = 0;

		if(Swiming && this.transform.position == this.position)
		{
			Vector2 pos =  Random.insideUnitSphere * 3;
			this.position = new Vector3(pos.x + startPos.x, this.startPos.y, pos.y + startPos.z);
			float movetime = Random.Range(4f, 8f);

			iTween.MoveTo(this.gameObject, iTween.Hash("x" , this.position.x, "y", this.position.y, "z", this.position.z, "time",movetime,"easetype",iTween.EaseType.easeInOutQuad));
			iTween.LookTo(this.gameObject,this.position,3.5f);
		}
		// Dividing by the fixed timestep means 0.02 units moved with a 0.02 s step gives speed 1.
		speed =  Vector3.Distance(this.transform.position, this.prevPos)  / Time.fixedDeltaTime;
		this.animator.speed =speed;
		this.prevPos = this.transform.position;
	}
}
