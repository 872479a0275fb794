/*
 * Relays the string-parameter callbacks that animation clips invoke by method name to the assigned
 * Animal, tagging each with an EventType and an index. Each handler does nothing while no target
 * is set, so clips can fire events before Target is assigned. The self-effect handlers differ only
 * in the index, 0 to 4, that they pass with the clip's parameter, and every other handler passes
 * 0.
 */
using UnityEngine;

/// <summary>
/// アニメーター監視クラス
/// (アニメーションイベント処理)
/// </summary>
[RequireComponent(typeof(UnityEngine.Animator))]
public class AnimatorListener : MonoBehaviour
{
	public enum EventType { HitAttack, SelfEffect, TargetEffect, EndAttack, ReplayAttack, EndAction, PlaySE, }

	/// <summary>
	/// Null until Target is set; every handler checks it before forwarding, so events raised
	/// earlier are dropped.
	/// </summary>
	private Animal target;

	public Animal Target
	{
		get { return target; }
		set { this.target = value; }
	}

	// 攻撃ヒット判定
	protected void hitAttackEvent(string param)
	{
		if (target != null) {
			this.target.OnAnimationEvent(EventType.HitAttack, param, 0);
		}
	}

	// ターゲットエフェクトの開始
	protected void targetEffectEvent(string param)
	{
		if (target != null) {
			this.target.OnAnimationEvent(EventType.TargetEffect, param, 0);
		}
	}

	// 攻撃終了
	protected void endAttackEvent(string param)
	{
		if (target != null) {
			this.target.OnAnimationEvent(EventType.EndAttack, param, 0);
		}
	}

	// 攻撃のリプレイ
	protected void replayAttackEvent(string param)
	{
		if (target != null) {
			this.target.OnAnimationEvent(EventType.ReplayAttack, param, 0);
		}
	}

	// アクションの終了
	protected void endActionEvent(string param)
	{
		if (target != null) {
			this.target.OnAnimationEvent(EventType.EndAction, param, 0);
		}
	}

	// SEの再生
	protected void playSEEvent(string param)
	{
		if (target != null) {
			this.target.OnAnimationEvent(EventType.PlaySE, param, 0);
		}
	}

	// 自分自身のエフェクトの開始
	protected void selfEffectEvent(string param) {
		if (target != null) {
			target.OnAnimationEvent(EventType.SelfEffect, param, 0);
		}
	}

	// 自分自身のエフェクトの開始
	protected void self1EffectEvent(string param) {
		// Index 1 lets one clip start several self effects independently; self2 to self4 pass 2 to
		// 4 the same way.
		if (target != null) {
			target.OnAnimationEvent(EventType.SelfEffect, param, 1);
		}
	}

	// 自分自身のエフェクトの開始
	protected void self2EffectEvent(string param)
	{
		if (target != null)
		{
			target.OnAnimationEvent(EventType.SelfEffect, param, 2);
		}
	}

	// 自分自身のエフェクトの開始
	protected void self3EffectEvent(string param)
	{
		if (target != null)
		{
			target.OnAnimationEvent(EventType.SelfEffect, param, 3);
		}
	}

	// 自分自身のエフェクトの開始
	protected void self4EffectEvent(string param)
	{
		if (target != null)
		{
			target.OnAnimationEvent(EventType.SelfEffect, param, 4);
		}
	}
}
