/*
 * A slide-in panel for the item in the player's hand, with use, remove and put buttons. Update
 * polls the hand item each frame, redraws when its ID or count changes, and hides the panel once
 * the hand is empty. Show and Hide play a TweenPosition forward or in reverse, and
 * AnimationFinished deactivates the object only after a hide. Each button delegates to
 * UiUtility.Item and hides the panel on success.
 */
using UnityEngine;

[RequireComponent( typeof(ItemInfoDrawer))]
public class HandItemDrawer : AbstractWidget
{
	private ItemInfoDrawer itemInfoDrawer;
	private GameObject	showPanel;
	private ItemData item;
	private bool isShow = false;

	public UIButton UseButton;
	public UIButton RemoveButton;
	public UIButton PutButton;

	/// <summary>
	/// showPanel is filled by the out parameter of HandItemUse, so this tells whether the last use
	/// left a panel reference.
	/// </summary>
	public bool IsShowPanel{ get { return this.showPanel != null; } }
	public bool IsShow {get { return this.isShow; } }

	void Update()
	{
		if (PutButton != null && PutButton.gameObject.activeSelf) {
			// The put button's enabled state is re-checked every frame, because its condition can
			// change while the panel stays open.
			PutButton.isEnabled = UiUtility.IsEnableHandItemPutButton;
		}
		var handItem = playerData.HandItem;
		if( item.Id != handItem.Id || item.Count != handItem.Count) {
			Reflesh();
		}
		if( isShow && !handItem.IsExist) {
			Hide();
		}
	}

	public void Show()
	{
		Reflesh();
		var tween = GetComponent<TweenPosition>();
		if( tween != null) {
			tween.PlayForward();
			// isShow changes only when a tween exists. Without one, Show only redraws and Hide
			// does nothing.
			isShow = true;
		}
	}

	public void Hide()
	{
		var tween = GetComponent<TweenPosition>();
		if( tween != null) {
			tween.PlayReverse();
			isShow = false;
		}
	}

	public void AnimationFinished()
	{
		// Both tween directions end here. Since Hide is the only step that sets isShow to false,
		// the object is disabled only at the end of a hide.
		if( !isShow) gameObject.SetActive(false);
	}

	public void Reflesh()
	{
		this.item = playerData.HandItem;
		if( itemInfoDrawer == null) itemInfoDrawer = GetComponent<ItemInfoDrawer>();
		itemInfoDrawer.Initialize( item);

		if( UseButton != null) {
			var use = UiUtility.IsEnableHandItemUseButton;
			UseButton.gameObject.SetActive( use);
			if (use) {
				UILabel label = UseButton.GetComponentInChildren<UILabel>();
				if (label != null) {
					label.text = item.UseButtonText;
				}
			}
		}

		if( RemoveButton != null) {
			var remove = UiUtility.IsEnableHandItemRemoveButton;
			RemoveButton.gameObject.SetActive( remove);
		}
		if( PutButton != null) {
			// The put button is hidden for charge-based items.
			var put = !item.IsCharges;
			PutButton.gameObject.SetActive( put);
			if( put) {
				PutButton.isEnabled = UiUtility.IsEnableHandItemPutButton;
			}
		}
	}

	public void UseButtonClick()
	{
		if( UiUtility.Item.HandItemUse(this.gameObject, out this.showPanel)) {
			playSE("se_ok");
			Hide();
		}
	}

	public void RemoveButtonClick()
	{
		if ( UiUtility.Item.HandItemRemove())
		{
			playSE("se_bagputaway");
			Hide();
		}
	}

	public void PutButtonClick()
	{
		if ( UiUtility.Item.HandItemPut ())
		{
			Hide();
		}
	}

	public void CloseButtonClick()
	{
		playSE("se_cancel");
		Hide();
	}
}
