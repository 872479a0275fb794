// Part of the stand-in for the Unity engine: the standard-assets image effect that AreaCamera tunes; nothing is drawn.
namespace UnityStandardAssets.ImageEffects {
	public class VignetteAndChromaticAberration : UnityEngine.MonoBehaviour {
	}
}
