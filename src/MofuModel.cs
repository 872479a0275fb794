/*
 * Mofu model whose enable switch also toggles every skinned mesh renderer on active objects under
 * the root model.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class MofuModel : AnimalModel {
	public override void SetEnableModel(bool enabled)
	{
		base.SetEnableModel(enabled);
		SkinnedMeshRenderer[] renderers = rootModel.GetComponentsInChildren<SkinnedMeshRenderer>();
		foreach (SkinnedMeshRenderer renderer in renderers)
		{
			if (renderer != null)
			{
				renderer.enabled = enabled;
			}
		}
	}
}
