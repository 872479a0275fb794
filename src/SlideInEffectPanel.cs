/*
 * Shows one of several effect objects, chosen by index, then runs a timed sequence: after the
 * slide time it calls the slide-finished callback once, and after the show time it closes. It
 * pauses all animals in effect mode unless the world is already paused, and Close resumes only a
 * pause this panel started before calling the close callback once.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 画面に文字が滑り込む演出. 滑り込み終わりと閉じた時に知らせる.
/// </summary>
public class SlideInEffectPanel : AbstractPanel
{
	public delegate void FinishDelegate();

	/// <summary>
	/// 演出の種類ごとの表示物
	/// </summary>
	public GameObject[] EffectObjects;

	/// <summary>
	/// 滑り込みの秒数
	/// </summary>
	private const float slideTime = 0.5f;
	/// <summary>
	/// 滑り込んでから閉じるまでの秒数
	/// </summary>
	private const float showTime = 1.5f;

	private FinishDelegate animationFinished;
	private FinishDelegate finished;
	private bool isPauseStart;

	public void Initialize(AbstractRoot.SlideInEffectType type, FinishDelegate animationFinished, FinishDelegate finished)
	{
		start((int)type, animationFinished, finished);
	}

	protected void start(int index, FinishDelegate animationFinished, FinishDelegate finished)
	{
		initialize();
		this.animationFinished = animationFinished;
		this.finished = finished;

		if (EffectObjects != null)
		{
			for (int i = 0; i < EffectObjects.Length; i++)
			{
				if (EffectObjects[i] != null)
				{
					// Every other object is deactivated, so an index outside the array shows
					// nothing.
					EffectObjects[i].SetActive(i == index);
				}
			}
		}

		if (!WorldData.IsPauseWorld)
		{
			WorldData.PauseAllAnimals(WorldData.PauseMode.Effect);
			isPauseStart = true;
		}
		StartCoroutine(play());
	}

	protected override void addMaskCollider()
	{
		addMaskColliderClear();
	}

	private IEnumerator play()
	{
		yield return new WaitForSeconds(slideTime);
		if (animationFinished != null)
		{
			animationFinished();
			animationFinished = null;
		}
		yield return new WaitForSeconds(showTime);
		Close();
	}

	public override void Close()
	{
		// The resume and the close callback run only while isClosed is false, and the callback
		// runs after base.Close.
		if (!isClosed)
		{
			if (isPauseStart)
			{
				isPauseStart = false;
				WorldData.ResumeAllAnimals(WorldData.PauseMode.Effect);
			}
			base.Close();
			if (finished != null)
			{
				finished();
				finished = null;
			}
		}
	}
}
