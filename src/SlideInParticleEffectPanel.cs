/*
 * Runs the same timed slide-in effect, with the effect object chosen by the particle effect type's
 * integer value.
 */
using UnityEngine;

/// <summary>
/// パーティクル付きの滑り込み演出
/// </summary>
public class SlideInParticleEffectPanel : SlideInEffectPanel
{
	public void Initialize(AbstractRoot.SlideInParticleEffectType type, FinishDelegate animationFinished, FinishDelegate finished)
	{
		start((int)type, animationFinished, finished);
	}
}
