using UnityEngine;

/// <summary>
/// Simple example of changing the color of the specified widget based on the selection of a UIPopupList.
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(UIWidget))]
[AddComponentMenu("NGUI/Examples/Set Color on Selection")]
public class SetColorOnSelection : MonoBehaviour
{
	UIWidget mWidget;

	/// <summary>
	/// Called when a popup list changes; it does nothing when no popup is current, and any value
	/// not listed below leaves the color unchanged.
	/// </summary>
	public void SetSpriteBySelection ()
	{
		if (UIPopupList.current == null) return;

		// The widget is looked up on the first call and reused after that.
		if (mWidget == null) mWidget = GetComponent<UIWidget>();

		// Update the widget's color to match the current popup list selection
		switch (UIPopupList.current.value)
		{
			case "White":	mWidget.color = Color.white;	break;
			case "Red":		mWidget.color = Color.red;		break;
			case "Green":	mWidget.color = Color.green;	break;
			case "Blue":	mWidget.color = Color.blue;		break;
			case "Yellow":	mWidget.color = Color.yellow;	break;
			case "Cyan":	mWidget.color = Color.cyan;		break;
			case "Magenta":	mWidget.color = Color.magenta;	break;
		}
	}
}
