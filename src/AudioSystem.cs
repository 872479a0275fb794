/*
 * Plays one looping background track and short effects through audio sources that Awake creates.
 * Every request goes through loadClip, which answers from the cache or asks the asset bundle
 * manager and caches a good result. It calls back once the clip is ready. Both volumes are read
 * from the saved settings when playback starts.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 音の再生（BGM 一つと効果音）。音はアセットバンドルから読み、読み終えたものは持っておく。
/// 音量は端末の設定（GameSystem.SaveDataInfo）に従う。
/// </summary>
public class AudioSystem : MonoBehaviour
{
	private const int countSESource = 4;

	private AudioSource bgmSource;
	private AudioSource[] seSources;
	private int nextSE = 0;
	private string currentBGM;
	private readonly Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();

	void Awake()
	{
		bgmSource = gameObject.AddComponent<AudioSource>();
		bgmSource.loop = true;
		seSources = new AudioSource[countSESource];
		for (int i = 0; i < countSESource; ++i)
		{
			seSources[i] = gameObject.AddComponent<AudioSource>();
		}
	}

	/// <summary>BGM を鳴らす（同じ曲が鳴っていればそのまま）</summary>
	public void PlayBGM(string name)
	{
		// Asking for the track that is already current returns at once, even while its load is
		// still pending.
		if (string.IsNullOrEmpty(name) || name == currentBGM)
		{
			return;
		}
		currentBGM = name;
		loadClip(name, clip => {
			// 読み終える前に別の曲に変わっていたら鳴らさない
			if (clip != null && currentBGM == name)
			{
				bgmSource.Stop();
				bgmSource.clip = clip;
				bgmSource.volume = GameSystem.Instance.SaveDataInfo.VolumeBGM;
				bgmSource.Play();
			}
		});
	}

	public void PlaySE(string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			return;
		}
		loadClip(name, clip => {
			if (clip != null)
			{
				// Effects take the four sources in turn, so a fifth overlapping effect takes over
				// the oldest source. With nextSE at 3, source 3 plays and nextSE wraps to 0.
				AudioSource source = seSources[nextSE];
				nextSE = (nextSE + 1) % countSESource;
				source.clip = clip;
				source.volume = GameSystem.Instance.SaveDataInfo.VolumeSE;
				source.Play();
			}
		});
	}

	/// <summary>鳴らす前に読んでおく</summary>
	public void PreLoadSE(string name)
	{
		if (!string.IsNullOrEmpty(name))
		{
			loadClip(name, null);
		}
	}

	public void ChangeVolumeBGM()
	{
		bgmSource.volume = GameSystem.Instance.SaveDataInfo.VolumeBGM;
	}

	private void loadClip(string name, System.Action<AudioClip> loaded)
	{
		AudioClip clip;
		// A failed load is not cached, so the next request for that name asks the bundle manager
		// again. In that case the callback receives null and callers skip playback.
		if (clips.TryGetValue(name, out clip))
		{
			if (loaded != null)
			{
				loaded(clip);
			}
			return;
		}
		GameSystem.Instance.AssetBundleManager.LoadAudio(name, asset => {
			AudioClip newClip = asset as AudioClip;
			if (newClip != null)
			{
				clips[name] = newClip;
			}
			if (loaded != null)
			{
				loaded(newClip);
			}
		});
	}
}
