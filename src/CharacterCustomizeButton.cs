/*
 * Sets up a button that opens, for the human behind an animal, either the costume change panel or
 * the premium panel, chosen by PremiumData.IsPremium at click time. Set wires the click handler
 * and picks the button sprite, then enables the button only for a living profile that passes
 * TalkCondition.ChkYouFriendRel3 while no talk is running. When the opened panel closes, the
 * sprite is refreshed and the caller's close delegate runs.
 */
using System;
using UnityEngine;


[RequireComponent(typeof(UIButton))]
/// <summary>キャラクター外見カスタマイズ用パネル表示ボタン</summary>
public class CharacterCustomizeButton : MonoBehaviour
{
	/// <summary>この部品が入っているパネル</summary>
	[SerializeField]
	private AbstractPanel rootPanel = null;
	/// <summary>押したらカスタマイズ用パネルがでるボタン</summary>
	[SerializeField]
	private UIButton button = null;
	/// <summary>非プレミアム会員なら表示される画像</summary>
	[SerializeField]
	private AtlasImage premiumButtonImage = AtlasImage.None;
	/// <summary>プレミアム会員なら表示される画像</summary>
	[SerializeField]
	private AtlasImage normalButtonImage = AtlasImage.None;

	/// <summary>カスタマイズ対象</summary>
	[NonSerialized]
	public HumanData target = null;


	/// <summary>外部参照の解放</summary>
	private void OnDestroy()
	{
		// Clearing the handler drops the closure that holds Root, target and the caller's
		// delegates.
		if(button != null)
			NGUIUtility.SetButtonEvent(button, null);
	}


	/// <summary>初期設定</summary>
	public void Set(AnimalData animal, ProfileData profile, Action buttonClick = null, AbstractPanel.CloseDelegate closeDelegate = null)
	{
		var Root = AbstractRoot.Find();

		// If any of these is missing, Set returns without touching the button's handler or enabled
		// state.
		if(UnityUtility.AnyNull(rootPanel,
								Root,
								button,
								animal
		))
			return;

		target = animal.GetHuman;

		if(target != null)
		{
			AbstractPanel.CloseDelegate closeAction = () =>
				{
					if(rootPanel == null)
						return;

					changeButtonImage();

					if(closeDelegate != null)
						closeDelegate();
				};

			NGUIUtility.SetButtonEvent(
				button,
				() =>
				{
					if(rootPanel == null)
						return;

					// Clicks are ignored while the root panel has its buttons disabled, and no
					// sound plays then.
					if(rootPanel.IsEnableButtons)
					{
						if(buttonClick != null)
							buttonClick();

						if(PremiumData.IsPremium)
							Root.AddCostumeChangePanel(target, closeAction);
						else
							Root.AddPremiumPanel(PremiumPanel.Mode.Induction, closeAction);

						GameSystem.Instance.AudioManager.PlaySE("se_ok");
					}
				}
			);

			changeButtonImage();
		}

		NGUIUtility.UIButtonSetEnabled(button, target != null && profile != null && profile.IsLiving && TalkCondition.ChkYouFriendRel3(WorldData.PlayerData, target) && !WorldData.IsTalk);
	}


	/// <summary>プレミアム会員と非プレミアム会員で表示する画像を変更する</summary>
	private void changeButtonImage()
	{
		// Premium members see normalButtonImage and everyone else premiumButtonImage.
		button.normalSprite = PremiumData.IsPremium
							? normalButtonImage.GetName()
							: premiumButtonImage.GetName();
	}
}
