/*
 * Helpers for NGUI widgets: enabling buttons while adjusting their label colors, recoloring sprite
 * buttons, reading the first click handler's method name, sorting grid children by name in
 * descending order, and replacing click or change handler lists with a single callback.
 */
using UnityEngine;
using System.Collections.Generic;

public static class NGUIUtility
{
	public static void UIButtonSetEnabled(UIButton button, bool isEnable)
	{
		if (button != null) {
			// Label colors go through DoubleColor or HalfColor only when the enabled state
			// actually flips, so repeated calls with the same flag leave them alone.
			if (button.isEnabled != isEnable) {
				button.isEnabled = isEnable;
				UILabel[]	labels = button.GetComponentsInChildren<UILabel>();
				foreach(var l in labels) {
					l.color = isEnable? UnityUtility.DoubleColor(l.color) : UnityUtility.HalfColor(l.color);
				}
			}
		}
	}

	public static void UIButtonChangeColor(GameObject go, Color color, bool isChangePressed = false)
	{
		if (go != null) {
			var	sprite = go.GetComponent<UISprite>();
			if (sprite != null) {
				sprite.color = color;

				var	button = go.GetComponent<UIButton>();
				if (button != null) {
					// Normal and hover colors always follow the new color; the pressed color
					// changes only when isChangePressed is true.
					button.defaultColor = button.hover = color;
					if (isChangePressed) {
						button.pressed = color;
					}

					var	tween = go.GetComponent<TweenColor>();
					// An attached TweenColor gets the new color as its target and is played
					// forward toward it.
					if (tween != null) {
						tween.to = color;
						tween.PlayForward();
					}
				}
			}
		}
	}

	public static string UIButtonGetMethodName(UIButton button)
	{
		if (button != null) {
			if (button.onClick != null && button.onClick.Count > 0) {
				EventDelegate	del = button.onClick[0];
				if (del != null) {
					return del.methodName;
				}
			}
		}
		return null;
	}

	public static void UIGridCustomSortByNameDesc(UIGrid grid)
	{
		if (grid != null) {
			grid.sorting = UIGrid.Sorting.Custom;
			grid.onCustomSort = sortByNameDesc;
		}
	}
	/// <summary>
	/// Comparing b to a reverses the order: for names "A" and "B", Compare("B", "A") is positive,
	/// so "B" sorts first.
	/// </summary>
	private static int sortByNameDesc(Transform a,Transform b)
	{
		return string.Compare(b.name, a.name);
	}

	/// <summary>
	/// The whole onClick list is replaced; a null callback leaves an empty list, which removes
	/// every handler.
	/// </summary>
	public static void SetButtonEvent(UIButton button, EventDelegate.Callback callback)
	{
		if (button != null) {
			var list = new List<EventDelegate>();
			if (callback != null)
			{
				var del = new EventDelegate(callback);
				list.Add(del);
			}
			button.onClick = list;
		}
	}

	public static bool SetToggle(UIToggle toggle, EventDelegate.Callback callback)
	{
		if (toggle != null) {
			var list = new List<EventDelegate>();
			if (callback != null)
			{
				var del = new EventDelegate(callback);
				list.Add(del);
			}
			toggle.onChange = list;
		}
		// The result is false in every case.
		return false;
	}
}
