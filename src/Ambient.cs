/*
 * Plays a named ambient clip on this object's AudioSource and fades it by the player's distance.
 * Start keeps the player's current area and requests the clip, which begins playing at volume
 * zero. Update then waits out delayVolumeTime and each frame steps the volume toward a target.
 * That target is zero outside the kept area and otherwise falls from 1 at HoseiMin to 0 at
 * HoseiMax, capped by the saved SE volume.
 */
using UnityEngine;

/// <summary>
/// 環境音
/// </summary>
public class Ambient : MonoBehaviour
{
	#region Field

	/// <summary>
	/// Gates playback and volume work. It stays false when AmbientName is empty at Start and is
	/// cleared in OnDestroy, so a clip delivered after destruction is ignored.
	/// </summary>
	private bool isEnable					= false;
	private AudioSource ambientAudio		= null;
	private AreaName pcArea;															// プレイヤーが拾った時のエリアをとっておく
	public string			AmbientName;
	/// <summary>
	/// Counts down only while the player's IsView is true; volume changes begin once it reaches
	/// zero.
	/// </summary>
	public	float			delayVolumeTime		= 1f;		// 音の有効化までの待ち時間
	/// <summary>
	/// Distance at or below which volume is full; HoseiMax is the distance at or beyond which it is
	/// zero.
	/// </summary>
	public float			HoseiMin			= 18f;
	public float			HoseiMax			= 26f;

	#endregion

	#region MonoBehaviour functions

	private float distancePlayer
	{
		get
		{
			if (WorldData.PlayerData != null) {
				var ambientPosition = transform.position;
				var playerPosition = WorldData.PlayerData.PointV3;
				return Vector3.Distance (ambientPosition, playerPosition);
			}
			else {
				// With no player it returns HoseiMax, which the Update formula turns into zero
				// volume.
				return HoseiMax;
			}
		}
	}

	private void Start()
	{
		// AmbientName is read only here, so Initialize must set it before Start runs for the name
		// to be loaded.
		if (string.IsNullOrEmpty (AmbientName) == true) {
			return;
		}

		isEnable = true;

		// エリア取得・保存
		pcArea = WorldData.PlayerData.NowArea;
		GameSystem.Instance.AssetBundleManager.LoadAudio(AmbientName, playAmbientDelegate);
	}
	
	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="name">名前</param>
	/// <param name="delay">効果音を少し遅延させたい場合</param>
	/// <param name="min">距離:最小</param>
	/// <param name="max">距離:最大</param>
	public void Initialize( string name, float delay, float min, float max)
	{
		AmbientName = name;
		delayVolumeTime = delay;
		HoseiMin = min;
		HoseiMax = max;
	}

	/// <summary>
	/// 環境音再生デリゲート
	/// </summary>
	/// <param name="mainAsset">効果音ファイル</param>
	private void playAmbientDelegate(Object	mainAsset)
	{
		if (isEnable == true &&
		    mainAsset != null) {
			var clip = mainAsset as AudioClip;
			playAmbient(clip);
		}
	}

	/// <summary>
	/// 環境音再生
	/// </summary>
	/// <param name="clip">AudioClip</param>
	private void playAmbient(AudioClip clip)
	{
		if (isEnable == true &&
		    clip != null) {
			ambientAudio = GetComponent<AudioSource>();
			ambientAudio.spatialBlend = 0f;
			ambientAudio.clip = clip;
			ambientAudio.volume = 0.0f;
			ambientAudio.Play ();
		}
    }

	/// <summary>
	/// ボリュームを変化させる
	/// </summary>
	/// <param name="vol">最終的に到達するボリューム</param>
	private void changeVolume(float vol)
	{
		// Steps at most 0.1 per call and snaps to the target, e.g. 0.35 toward 0.5 goes 0.45 then
		// 0.5; a full fade from 0 to 1 takes ten frames.
		if (isEnable == true &&
		    ambientAudio != null) {
			if (ambientAudio.volume > vol) {
				ambientAudio.volume -= 0.1f;
				if (ambientAudio.volume < vol)
				{
					ambientAudio.volume = vol;
				}
			}
			else if (ambientAudio.volume < vol) {
				ambientAudio.volume += 0.1f;
				if (ambientAudio.volume > vol)
				{
					ambientAudio.volume = vol;
				}
			}
		}
	}

	// Update is called once per frame
	private void Update()
	{
		if (isEnable == true &&
		    ambientAudio != null) {

			HumanData pc = WorldData.PlayerData;
			
			if (pc != null)
			{
				
				// プレイヤー が 拾ったエリアと現在のエリアを比較

				//音を鳴らすまでの遅延
				if (delayVolumeTime > 0f) {
					if (pc.IsView) {
						delayVolumeTime -= Time.deltaTime;
					} 
				} else {
					if (ambientAudio.isPlaying == true) {
			
						//ボリューム操作
						float vol;
						
						if (AreaNameExt.IsEqual( pcArea, pc.NowArea) == false)
						{
							// 拾った時のエリアと現在いるエリアが違う場合
							vol = 0f;
						}
						else 
						{
							var range = UnityUtility.Range(HoseiMin, HoseiMax, distancePlayer);
							// Example: HoseiMin 18, HoseiMax 26 and a range of 22 give 1 - (4 / 8)
							// = 0.5; Clamp01 keeps the result in 0 to 1.
							vol = 1f - Mathf.Clamp01((range - HoseiMin) / (HoseiMax - HoseiMin));
							vol = Mathf.Min( vol, GameSystem.Instance.SaveDataInfo.VolumeSE);
						}
						
						//ボリュームを変更
						changeVolume( vol);
					}
				}
				
			}
			else
			{
				// Without player data the volume drops to zero at once instead of fading.
				ambientAudio.volume = 0;
			}
		}
	}

	private void OnDestroy()
	{
		isEnable = false;
		if (ambientAudio != null) {
			ambientAudio.volume = 0;
			ambientAudio.Stop ();
			ambientAudio = null;
		}		
	}
	#endregion
}
