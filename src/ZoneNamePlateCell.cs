/*
 * A UI plate that follows its zone on screen, showing a name, an icon and an optional mark. Each
 * part is shown only when it has content and the plate is visible. Visibility changes only for
 * zones that check it, and the plate destroys itself once its zone is gone.
 */
using UnityEngine;

/// <summary>
/// ゾーンの上に出す名前（出口の行き先、畑の持ち主、アイコン）のセル.
/// </summary>
public class ZoneNamePlateCell : AbstractWidget
{
	public UILabel NameLabel;
	public UISprite IconSprite;
	public UISprite OptionSprite;

	private Zone zone;
	private bool isName;
	private bool isIcon;
	private bool isOption;
	private bool isVisible = true;

	public void Initialize(Zone zone, AtlasImage icon, string name)
	{
		this.zone = zone;
		isName = !string.IsNullOrEmpty(name);
		isIcon = (icon != AtlasImage.None);
		if (NameLabel != null) {
			NameLabel.text = name;
		}
		if (IconSprite != null) {
			IconSprite.spriteName = icon.ToString();
		}
		isOption = false;
		// Positions the plate and tests its visibility at once, rather than waiting for the next
		// Update.
		updatePosition();
		updateActive();
	}

	/// 収穫できる物などのマーク.
	public void ShowOption(AtlasImage icon)
	{
		if (OptionSprite != null) {
			OptionSprite.spriteName = icon.ToString();
		}
		isOption = true;
		updateActive();
	}

	public void HideOption()
	{
		isOption = false;
		updateActive();
	}

	private void updateActive()
	{
		if (NameLabel != null) {
			NameLabel.gameObject.SetActive(isVisible && isName);
		}
		if (IconSprite != null) {
			IconSprite.gameObject.SetActive(isVisible && isIcon);
		}
		if (OptionSprite != null) {
			OptionSprite.gameObject.SetActive(isVisible && isOption);
		}
	}

	void Update()
	{
		if (zone == null) {
			// With its zone destroyed the plate has nothing left to follow, so it removes itself.
			Destroy(gameObject);
			return;
		}
		updatePosition();
	}

	/// <summary>
	/// Follows the zone on screen. A zone that checks visibility hides its cell while it is off the
	/// camera.
	/// </summary>
	private void updatePosition()
	{
		AbstractRoot root = Root;
		Camera camera = (root != null) ? root.MainCamera : null;
		if (zone == null || camera == null) {
			return;
		}
		Vector3 position = zone.transform.position;
		if (zone.IsCheckVisible) {
			Vector3 v = camera.WorldToViewportPoint(position);
			// In viewport space the screen spans 0 to 1 on x and y, and z is the depth in front of
			// the camera: (0.5, 0.5, 10) is visible, while a z of -3, behind the camera, is not.
			bool visible = v.z > 0f && v.x >= 0f && v.x <= 1f && v.y >= 0f && v.y <= 1f;
			// updateActive runs only when visibility flips, not on every frame.
			if (visible != isVisible) {
				isVisible = visible;
				updateActive();
			}
		}
		transform.localPosition = root.WorldToRootPosition(position, camera);
	}
}
