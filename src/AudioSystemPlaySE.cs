/*
 * Adds frame time until DelayTime has passed, then has the audio manager play SEName once and
 * removes this component. With DelayTime 0 this happens on the first Update.
 */
using UnityEngine;

/// <summary>
/// 付けたオブジェクトから、DelayTime 秒後に効果音を一度鳴らして外れる
/// </summary>
public class AudioSystemPlaySE : MonoBehaviour
{
	public string SEName;
	public float DelayTime;

	private float timer = 0f;

	void Update()
	{
		timer += Time.deltaTime;
		if (timer >= DelayTime)
		{
			if (GameSystem.Instance != null)
			{
				GameSystem.Instance.AudioManager.PlaySE(SEName);
			}
			Destroy(this);
		}
	}
}
