/*
 * Shows the stick's background at the point where a touch begins. The foreground then follows the
 * finger but is held within maxRadius of its local origin, and Position reports that offset
 * divided by maxRadius. When the touch ends or is cancelled, the stick is hidden and Position
 * returns to zero.
 */
using UnityEngine;

public class VirtualJoyStick : MonoBehaviour
{
	public UISprite JoyStickBackGround;
	public UISprite JoyStickForeGround;

	private Camera guiCamera;
	private Vector2 position;
	private float maxRadius;
	private const float maxRadiusRate = 0.55f;

	public Vector2 Position
	{
		get { return this.position; }
	}

	public bool IsActive
	{
		get { return this.JoyStickBackGround != null && this.JoyStickBackGround.gameObject.activeSelf; }
	}

	public bool IsMoving
	{
		get
		{
			return this.position.x != 0.0f || this.position.y != 0.0f;
		}
	}

	private void Awake()
	{
		this.position = Vector2.zero;

		if (this.JoyStickBackGround != null)
		{
			this.JoyStickBackGround.gameObject.SetActive(false);

			// Example: a background 200 high gives a radius of 110.
			this.maxRadius = this.JoyStickBackGround.height * VirtualJoyStick.maxRadiusRate;
		}

		if (this.JoyStickForeGround != null)
		{
			this.JoyStickForeGround.gameObject.SetActive(true);
		}

		this.guiCamera = AbstractRoot.Find().Camera;
	}
	/// <summary>
	/// タッチイベント
	/// </summary>
	public void TouchEvent(Vector2 touchPosition, TouchPhase touchPhase)
	{
		Vector3 screenToWorldPoint = this.guiCamera.ScreenToWorldPoint(touchPosition);

		if (touchPhase == TouchPhase.Began)
		{
			this.JoyStickBackGround.gameObject.SetActive(true);

			this.JoyStickBackGround.transform.position = screenToWorldPoint;
			this.JoyStickForeGround.transform.position = Vector3.zero;
		}
		else if (touchPhase == TouchPhase.Ended || touchPhase == TouchPhase.Canceled)
		{
			this.Hide();
		}

		// Touches that arrive while the stick is hidden stop here.
		if (!this.IsActive)
		{
			return;
		}

		this.JoyStickForeGround.transform.position = screenToWorldPoint;

		float radius = Vector3.Distance(Vector3.zero, this.JoyStickForeGround.transform.localPosition);

		// Beyond the radius, the foreground is put back on the circle in the same direction: with
		// a radius of 110, a local (220, 0) becomes (110, 0).
		if (radius > this.maxRadius)
		{
			float radian = this.calcRadian(Vector3.zero, this.JoyStickForeGround.transform.localPosition);

			Vector3 localPosition = Vector3.zero;
			localPosition.x = this.maxRadius * Mathf.Cos(radian);
			localPosition.y = this.maxRadius * Mathf.Sin(radian);
			this.JoyStickForeGround.transform.localPosition = localPosition;
		}

		float x = this.JoyStickForeGround.transform.localPosition.x;
		// Each axis is divided by the radius, so the example above gives (1, 0) and (55, 0) gives
		// (0.5, 0); a radius of 0 yields 0 instead of dividing.
		x = x != 0.0f && this.maxRadius != 0.0f ? x / (this.maxRadius ) : 0;

		float y = this.JoyStickForeGround.transform.localPosition.y;
		y = y != 0.0f && this.maxRadius != 0.0f ? y / (this.maxRadius) : 0;

		this.position = new Vector2(x, y);
	}

	public void Hide()
	{
		this.JoyStickBackGround.gameObject.SetActive(false);
		this.position = Vector2.zero;
	}

	private float calcRadian(Vector3 from, Vector3 to)
	{
		float x = to.x - from.x;
		float y = to.y - from.y;

		// Angle from 'from' to 'to' in radians, between -π and π.
		float radian = Mathf.Atan2(y, x);
		return radian;
	}
}
