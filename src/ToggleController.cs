/*
 * Groups UIToggle tabs and reports the current one. Contents is built on first use, which Awake
 * makes, from the UIToggledObjects lists of the toggles that are on at that moment; Awake then
 * hides those objects, and later toggle changes do not alter the list. ActiveToggle,
 * ActiveToggleIndex and ActiveContents all follow the first toggle that is on.
 */
using System.Collections.Generic;
using UnityEngine;

public class ToggleController : MonoBehaviour
{
	public UIToggle[] Toggles;

	private List<GameObject> contents;

	private void Awake()
	{
		foreach (GameObject content in this.Contents)
		{
			if (content != null)
			{
				content.SetActive(false);
			}
		}
	}

	public void SetActiveToggle(int ofs)
	{
		for (int i = 0; i < this.Toggles.Length; i++)
		{
			UIToggle uIToggle = this.Toggles[i];
			if (uIToggle != null)
			{
				// Turns on only the toggle at ofs; an ofs outside the array turns all of them off.
				uIToggle.value = (i == ofs);
			}
		}
	}

	public UIToggle ActiveToggle
	{
		get
		{
			UIToggle[] toggles = this.Toggles;
			for (int i = 0; i < toggles.Length; i++)
			{
				UIToggle uIToggle = toggles[i];
				if (uIToggle != null && uIToggle.value)
				{
					return uIToggle;
				}
			}
			return null;
		}
	}

	public int ActiveToggleIndex
	{
		get
		{
			UIToggle activeToggle = this.ActiveToggle;
			if (activeToggle != null)
			{
				for (int i = 0; i < this.Toggles.Length; i++)
				{
					if (this.Toggles[i].Equals(activeToggle))
					{
						return i;
					}
				}
			}
			// Returned both for the first toggle and when no toggle is on.
			return 0;
		}
	}

	public List<GameObject> ActiveContents
	{
		get
		{
			UIToggle activeToggle = this.ActiveToggle;
			if (activeToggle != null)
			{
				UIToggledObjects component = activeToggle.GetComponent<UIToggledObjects>();
				if (component != null)
				{
					return component.activate;
				}
			}
			// Null when no toggle is on or when the active one has no UIToggledObjects.
			return null;
		}
	}

	public List<GameObject> Contents
	{
		get
		{
			if (this.contents == null)
			{
				this.contents = new List<GameObject>();
				UIToggle[] toggles = this.Toggles;
				for (int i = 0; i < toggles.Length; i++)
				{
					UIToggle uIToggle = toggles[i];
					if (uIToggle != null && uIToggle.value)
					{
						UIToggledObjects component = uIToggle.GetComponent<UIToggledObjects>();
						if (component != null)
						{
							this.contents.AddRange(component.activate);
						}
					}
				}
			}
			return this.contents;
		}
	}

	public virtual void OnValueChange()
	{
	}

	public void TabButtonClick()
	{
		GameSystem.Instance.AudioManager.PlaySE("se_tab");
	}
}
