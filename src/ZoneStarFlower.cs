using UnityEngine;
using System;

/// <summary> お星さまの花のゾーン </summary>
public class ZoneStarFlower : Zone
{
	/// <summary> 状態 </summary>
	private enum states
	{
		Idle = 0,						/// <summary> 待機中 </summary>
		Miss,							/// <summary> ヒット失敗 </summary>
		Hit,							/// <summary> ヒット成功 </summary>
	}

	private states state;				/// <summary> 状態 </summary>
	private BoxCollider boxCollider;	/// <summary> コライダ </summary>
	private SphereCollider sphereCollider;	/// <summary> コライダ </summary>
	private Animator animator;			/// <summary> アニメータ </summary>
	private bool isAnimation;			/// <summary> アニメーション中ならtrue </summary>

	/// <summary> 待機中ならtrue </summary>
	public bool IsIdle{ get { return ( state == states.Idle ); } }
	/// <summary> ヒットならtrue </summary>
	public bool IsHit{ get { return ( state == states.Hit ); } }
	
	/// <summary> 更新 </summary>
	void Update()
	{
		// The end clips are polled every frame while animating; reaching either one destroys the
		// flower.
		if( isAnimation ) {
			switch( state ) {
				case states.Hit:
					if( UnityUtility.IsPlayingAnimation( animator, "flower_light_hit_end" ) ) {
						animationFinished();
					}
					break;
				case states.Miss:
					if( UnityUtility.IsPlayingAnimation( animator, "flower_light_miss_end" ) ) {
						animationFinished();
					}
					break;
			}
		}
	}

	/// <summary> 初期化 </summary>
	protected override void initialize()
	{
		base.initialize();
		
		state = states.Idle;
		
		boxCollider = GetComponent<BoxCollider>();
		if( boxCollider == null ) {
		}
		sphereCollider = GetComponent<SphereCollider>();
		if( sphereCollider == null ) {
		}
		
		animator = GetComponentInChildren<Animator>();
		if( animator == null ) {
		}
	}
	/// <summary> 抽選 </summary>
	public void Lottery()
	{
		if( state == states.Idle ) {
			//当たり判定を消去しておく( 2回目の当たり判定がこない様に )
			Destroy( sphereCollider );
			
			// Range(0, 100) yields 0 to 99, so values below 5 give a 5 in 100 chance of a hit.
			bool isContact = ( UnityEngine.Random.Range( 0, 100 ) < 5 ) ? true : false;
			if( isContact ) {
				// A hit only sets the state; its animation waits until something outside calls
				// StartAnimation.
				state = states.Hit;
			} else {
				state = states.Miss;
				StartAnimation();
			}
		}
	}
	/// <summary> アニメーション開始 </summary>
	public void StartAnimation()
	{
		// This guard keeps the animator trigger and the collider destroy from running twice.
		if( isAnimation == false ) {
			//アニメーション開始時にボックスコライダを消滅させる( アニメと当たり判定の位置をぴったりあわせたかったので )
			if( boxCollider != null ) {
				Destroy( boxCollider );
			}
			
			//アニメ開始
			if( state == states.Hit ) {
				animator.SetTrigger( "hit" );
			} else {
				animator.SetTrigger( "miss" );
			}
			
			isAnimation = true;
		}
	}
	/// <summary> アニメーションが終了したらコールされる </summary>
	private void animationFinished()
	{
		isAnimation = false;

		//objectごと消えてもらう
		Destroy( gameObject );
	}
	
	/// <summary> 無効になったことのタイミングで呼ばれる </summary>
	void OnDisable()
	{
		// Disabling the object destroys it too, so a flower never comes back idle after being
		// switched off.
		Destroy( gameObject );
	}
}
