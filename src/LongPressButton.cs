/*
 * Turns NGUI press events into SendMessage calls on a target object: pressMethodName once when the
 * press starts, then intervalMethodName every interval seconds while the button is held. Nothing
 * is sent until Initialize supplies the target.
 */
using UnityEngine;

[RequireComponent(typeof(UIButton))]
public class LongPressButton : MonoBehaviour
{
	private float interval;

	private float nextTime;

	private bool isPress;

	private GameObject methodObject;

	private string pressMethodName;

	private string intervalMethodName;

	public bool IsPress
	{
		get
		{
			return this.isPress;
		}
	}

	private void Update()
	{
		if (this.methodObject == null)
		{
			return;
		}
		if (this.isPress && this.nextTime < Time.realtimeSinceStartup)
		{
			// Real time is used, so repeats ignore Time.timeScale; an interval of 0 repeats every
			// frame.
			this.nextTime = Time.realtimeSinceStartup + this.interval;
			this.sendMessage(this.intervalMethodName);
		}
	}

	private void OnPress(bool pressed)
	{
		this.isPress = pressed;
		if (this.methodObject == null)
		{
			return;
		}
		this.nextTime = Time.realtimeSinceStartup + this.interval;
		if (pressed)
		{
			this.sendMessage(this.pressMethodName);
		}
	}

	/// <summary>
	/// Hovering out, dragging out and disabling all end the hold, as a release does.
	/// </summary>
	private void OnHoverOut()
	{
		this.isPress = false;
	}

	private void OnDragOut()
	{
		this.isPress = false;
	}

	private void OnDisable()
	{
		this.isPress = false;
	}

	public void Initialize(GameObject methodObject, string pressMethodName = null, string intervalMethodName = null, float interval = 0f)
	{
		this.methodObject = methodObject;
		this.pressMethodName = pressMethodName;
		this.intervalMethodName = intervalMethodName;
		this.interval = interval;
	}

	private void sendMessage(string methodName)
	{
		if (this.methodObject != null && methodName != null)
		{
			this.methodObject.SendMessage(methodName);
		}
	}
}
