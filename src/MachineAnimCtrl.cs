/*
 * Gives every Animation under this object, its own included, a random start point so copies of the
 * same clip do not move in step. Awake gathers and stops them all; Start seeks each to one random
 * time within its clip and plays it.
 */
using UnityEngine;

public class MachineAnimCtrl : MonoBehaviour {
	//--------------------------------------------------------------------------------
	//						変数
	//--------------------------------------------------------------------------------
	// 配下のアニメーション配列
	Animation[] _childAnims;

	void Awake()
	{
		//全ての子供にあるAnimation情報現ゲームオブジェクトにアタッチされているものも含めて収集
		_childAnims = this.GetComponentsInChildren<Animation>();
		//全てを停止命令
		foreach ( var anim in _childAnims ) anim.Stop();
	}
	
	void Start () {
		// 初期位置と動作位置をランダムで変化させるための記述。
		foreach ( var anim in _childAnims )
		{
			//全てのアニメーションを何かの経過時間から再生開始させるランダム時間を設定
			float randomTime = Random.Range ( 0f, anim.clip.length );
			//全てのアニメーションを再生途中から再生開始
			foreach ( AnimationState state in anim ) state.time = randomTime;
			//開始動作へ
			anim.Play ();
		}
	}
	
	void Update () {
	
	}
}
