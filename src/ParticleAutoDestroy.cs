using UnityEngine;

public class ParticleAutoDestroy : MonoBehaviour
{
	//--------------------------------------------------------------------------------
	//						メソッド
	//--------------------------------------------------------------------------------
	void Update()
	{
		//パーティクルシステム機能搭載で
		//パーティクルが動作中で
		//ループ循環しておらず
		//パーティクル数が0になった場合は
		//機能停止したと判断して自らを削除
		if ( particleSystem != null
			 && particleSystem.isPlaying == true
			 && particleSystem.loop == false
			 && particleSystem.particleCount == 0 )
		{
			Destroy ( this.gameObject );
		}
	}
}
