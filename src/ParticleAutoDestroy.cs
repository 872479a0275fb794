/*
 * Destroys its own game object once its non-looping particle system has stopped emitting and has
 * no live particles; looping systems are never removed this way.
 */
using UnityEngine;

public class ParticleAutoDestroy : MonoBehaviour
{
	//--------------------------------------------------------------------------------
	//						メソッド
	//--------------------------------------------------------------------------------
	void Update()
	{
		//パーティクルシステム機能搭載で
		//ループ循環しておらず
		//放出が終わりパーティクル数が0になった場合は
		//機能停止したと判断して自らを削除
		if ( particleSystem != null
			 && particleSystem.loop == false
			 && particleSystem.IsAlive() == false )
		{
			Destroy ( this.gameObject );
		}
	}
}
