/*
 * Builds a skill-set screen with one SkillChangePanel per weapon attribute except None, each
 * parented here and stacked by GetPosition. Opening one panel's list plays the open animation on
 * it and the closed variant on the rest.
 */
using System.Collections.Generic;

public class SkillSetPanel : AbstractPanel
{
	List<SkillChangePanel> panels;

	/// <summary>
	/// Slash sits at the top (y 346), Blow near the centre (y 10) and Shoot at the bottom (y -326);
	/// any other attribute gets the origin.
	/// </summary>
	public static UnityEngine.Vector3 GetPosition(WeaponAttribute attribute)
	{
		switch (attribute)
		{
		case WeaponAttribute.Slash:
			return new UnityEngine.Vector3(+0, +346, 0);
		case WeaponAttribute.Blow:
			return new UnityEngine.Vector3(+0, +10, 0);
		case WeaponAttribute.Shoot:
			return new UnityEngine.Vector3(+0, -326, 0);
		}
		return UnityEngine.Vector3.zero;
	}

	public void Initialize(CloseDelegate closeDelegate = null)
	{
		addCommonParts(SystemTextExt.GetText(SystemText.SkillSet));
		base.initialize();
		// panels exists only after Initialize, so the open and close methods must not run before
		// it.
		panels = new List<SkillChangePanel>();
		this.closeDelegate = closeDelegate;
		foreach (var attr in WeaponAttributeExt.Attributes)
		{
			if (attr == WeaponAttribute.None) continue;
			//ゲーム側からUIを作成して追加
			var obj = Root.AddSkillChangePanel(attr);
			if (obj != null)
			{
				obj.transform.parent = this.transform;
				obj.transform.localPosition = GetPosition(attr);
				panels.Add(obj.GetComponent<SkillChangePanel>());
			}
		}
	}

	//情報選択中の時
	public void OpenSkillChangePanel(SkillChangePanel openPanel)
	{
		foreach (var panel in panels)
		{
			if (panel == openPanel)
			{
				panel.ListOpenAnimation(true);
			}
			else
			{
				panel.ListOpenAnimation(false);
			}
		}
	}

	//Close時
	public void CloseSkillChangePanel()
	{
		foreach (var panel in panels)
		{
			panel.ListCloseAnimation();
		}
	}
}
