/*
 * Overlays an event with a message window, a full-screen tap button and a fade sprite. Taps are
 * stored until IsTap reads them. Fades run in Update by interpolating the sprite's alpha from its
 * current value to a target over a set duration.
 */
using UnityEngine;

/// <summary>
/// 行事の間に出るパネル. 台詞の窓, 画面のタップ, 画面の暗転.
/// </summary>
public class EventPanel : AbstractPanel
{
	/// <summary>
	/// 暗転の秒数
	/// </summary>
	private const float fadeTime = 1.0f;

	/// <summary>
	/// 台詞の窓
	/// </summary>
	public GameObject MessageWindow;
	public UILabel NameLabel;
	public UILabel MessageLabel;
	/// <summary>
	/// 画面を覆う一色の絵
	/// </summary>
	public UISprite FadeSprite;

	private bool isTap = false;

	private float fadeFrom = 0f;
	private float fadeTo = 0f;
	private float fadeDuration = 0f;
	private float fadeTimer = 0f;

	/// <summary>
	/// 画面がタップされたか(読むと消える)
	/// </summary>
	public bool IsTap
	{
		get
		{
			// Reading clears the flag, so one tap is seen by only one reader.
			bool result = isTap;
			isTap = false;
			return result;
		}
	}

	/// <summary>
	/// 暗転の途中か
	/// </summary>
	public bool IsFadeNGUI
	{
		// Both values are 0 before any fade, so this starts out false.
		get { return fadeTimer < fadeDuration; }
	}

	public void Initialize()
	{
		initialize();
		RemoveMessage();
		if (FadeSprite != null)
		{
			FadeSprite.alpha = 0f;
		}
	}

	protected override void addMaskCollider()
	{
		addMaskColliderClear();
	}

	void Update()
	{
		updateFade();
		if (IsFadeNGUI)
		{
			fadeTimer += Time.deltaTime;
			if (FadeSprite != null)
			{
				// Clamp01 stops overshoot on the last frame: BlackOut from alpha 0 reaches 0.5
				// after half a second and then stays at 1.
				FadeSprite.alpha = Mathf.Lerp(fadeFrom, fadeTo, Mathf.Clamp01(fadeTimer / fadeDuration));
			}
		}
	}

	/// <summary>
	/// 画面のタップ
	/// </summary>
	public void TapButtonClick()
	{
		isTap = true;
	}

	public void SetMessage(string title, string message)
	{
		if (MessageWindow != null)
		{
			MessageWindow.SetActive(true);
		}
		if (NameLabel != null)
		{
			NameLabel.text = title;
		}
		if (MessageLabel != null)
		{
			MessageLabel.text = GetKinsokuText(MessageLabel, message);
		}
	}

	public void RemoveMessage()
	{
		if (MessageWindow != null)
		{
			MessageWindow.SetActive(false);
		}
		if (NameLabel != null)
		{
			NameLabel.text = null;
		}
		if (MessageLabel != null)
		{
			MessageLabel.text = null;
		}
	}

	public void BlackOut()
	{
		startFade(Color.black, 1f, fadeTime);
	}

	public void WhiteOut()
	{
		startFade(Color.white, 1f, fadeTime);
	}

	/// <summary>
	/// 暗転を戻す
	/// </summary>
	public void RecoverFade(float duration)
	{
		// Keeps the current color and fades its alpha to 0.
		Color color = (FadeSprite != null) ? FadeSprite.color : Color.black;
		startFade(color, 0f, duration);
	}

	private void startFade(Color color, float to, float duration)
	{
		// Starting from the sprite's current alpha lets a new fade take over mid-fade without a
		// jump; the new color takes that alpha at once.
		fadeFrom = (FadeSprite != null) ? FadeSprite.alpha : 0f;
		fadeTo = to;
		fadeDuration = duration;
		fadeTimer = 0f;
		if (FadeSprite != null)
		{
			color.a = fadeFrom;
			FadeSprite.color = color;
		}
	}
}
