/*
 * Draws a guide character and its speech bubble. ChangeData looks the character up in a fixed
 * table of texture name, position, size and message side. It then switches the image, using an
 * atlas sprite for two characters and an asset-bundle texture for the rest, and shows the message
 * on the table's side. loadingDoneFlag tells GuidePanel when the image is ready, and the optional
 * callback fires once it is. Update applies size and position again every frame, so the image
 * follows the anchors.
 */
using System;
using UnityEngine;
public class GuideView : MonoBehaviour
{
	[SerializeField]
	UISprite ImageSprite;
	[SerializeField]
	UITexture ImageTexture;
	[SerializeField]
	UILabel LeftMessage;
	[SerializeField]
	UILabel RightMessage;
	
	bool loadingDoneFlag;
	GameObject currentCharacterImageObject;

	[SerializeField]
	GameObject leftAnchor;
	[SerializeField]
	GameObject rightAnchor;

	public enum MessagePosition
	{
		Left = 0,
		Right
	}

	[Serializable]
	public class CharacterImageInfo
	{
		public GuideCharacter Id;
		public string TextureName;
		public Vector3 Position;
		public Vector2 Size;
		public MessagePosition MessagePos;

		public CharacterImageInfo(GuideCharacter id ,string name,float x, float y, float w, float h,MessagePosition MessagePos)
		{
			this.Id = id;
			this.TextureName = name;
			this.Position = new Vector3(x, y, 0);
			this.Size = new Vector2(w, h);
			this.MessagePos = MessagePos;
		}
	}

	/// <summary>
	/// The table has one entry per drawable character; a character missing here is treated as
	/// having no image. Position is used as it stands only when an anchor is unassigned.
	/// </summary>
	CharacterImageInfo[] imageSize =
	{
												new CharacterImageInfo(GuideCharacter.Miala,"tips_miala" ,	-157.0f,	-289.0f,	326.0f,	558.0f,MessagePosition.Right),
												new CharacterImageInfo(GuideCharacter.Wiala,"tips_wiala" ,	 108.0f,	-289.0f,	424.0f,	558.0f,MessagePosition.Left),
												new CharacterImageInfo(GuideCharacter.Shop2,"tips_shop2" ,	-141.0f,	-289.0f,	358.0f,	558.0f,MessagePosition.Right),
												new CharacterImageInfo(GuideCharacter.Shop3,"tips_shop3" ,	 133.0f,	-289.0f,	374.0f,	558.0f,MessagePosition.Left),
												new CharacterImageInfo(GuideCharacter.Shop4,"tips_shop4" ,	 141.0f,	-292.0f,	358.0f,	552.0f,MessagePosition.Left),
												new CharacterImageInfo(GuideCharacter.Shop5,"tips_shop5" ,	 169.0f,	-289.0f,	302.0f,	558.0f,MessagePosition.Left),
												new CharacterImageInfo(GuideCharacter.Shop6,"tips_shop6" ,    36.0f,	-288.0f,	567.0f,	560.0f,MessagePosition.Left),
												new CharacterImageInfo(GuideCharacter.Tailor1,"tips_tailor1",180.0f,	-289.0f,	280.0f,	558.0f,MessagePosition.Left),
												new CharacterImageInfo(GuideCharacter.Tailor2,"tips_tailor2",-181.0f,	-287.0f,	278.0f,	562.0f,MessagePosition.Right),
										  };
	public string CharacterTextureName(GuideCharacter Character)
	{
		switch (Character)
		{
			case GuideCharacter.Miala: return "tips_miala";
			case GuideCharacter.Wiala: return "tips_wiala";
			case GuideCharacter.Shop2: return "tips_shop2";
			case GuideCharacter.Shop3: return "tips_shop3";
			case GuideCharacter.Shop4: return "tips_shop4";
			case GuideCharacter.Shop5: return "tips_shop5";
			case GuideCharacter.Shop6: return "tips_shop6";
			case GuideCharacter.Tailor1: return "tips_tailor1";
			case GuideCharacter.Tailor2: return "tips_tailor2";
			default:break;
		}
		return null;
	}

	/// <summary>
	/// Holds the character now shown; it starts as None, so the first ChangeData hides both image
	/// widgets.
	/// </summary>
	GuideCharacter gcid = GuideCharacter.None;

	void Update()
	{
		if (currentCii != null)
		{
			setPosition(currentCii);
		}
	}

	public GameObject GetCharacterObject()
	{
		return currentCharacterImageObject;
	}

	public void ChangeData(string character, string message, Action act = null)
	{
		// Parses the character name into GuideCharacter and forwards it to the enum overload.
		ChangeData(EnumUtility.Parse<GuideCharacter>(character), message, act);
	}

	public void ChangeData(GuideCharacter id,string message,Action act = null)
	{
		if (gcid == GuideCharacter.None)
		{
			ImageSprite.gameObject.SetActive(false);
			ImageTexture.gameObject.SetActive(false);
		}
		foreach (var info in imageSize)
		{
			if (info.Id == id)
			{
				currentCii = info;
				setTexture(info,act);
				setMessage(info.MessagePos, message);
				return;
			}
		}

		// With no table entry, the image and message are left as they were, but loading is
		// reported done so the caller does not wait.
		if (act != null)
		{
			act();
		}
		loadingDoneFlag = true;
	}

	Vector3 getPosition(CharacterImageInfo cii)
	{
		Vector3 pos = cii.Position;

		// With both anchors set, the image is pinned to the edge away from the message: x is the
		// anchor's x plus or minus half the width. For example, a right-message character 326 wide
		// with the left anchor at x -320 gets x -320 + 163 = -157.
		if (leftAnchor != null && rightAnchor != null)
		{
			if (cii.MessagePos == MessagePosition.Right)
			{
				pos = new Vector3(leftAnchor.transform.localPosition.x + (cii.Size.x / 2.0f), cii.Position.y, cii.Position.z);
			}
			else
			{
				pos = new Vector3(rightAnchor.transform.localPosition.x - (cii.Size.x / 2.0f), cii.Position.y, cii.Position.z);
			}
		}
		return pos;
	}

	void setPosition(CharacterImageInfo cii)
	{
		// Miala and Wiala use the sprite widget and the shop and tailor characters use the texture
		// widget; any other id changes nothing.
		switch (cii.Id)
		{
			case GuideCharacter.Miala:
			case GuideCharacter.Wiala:
				ImageSprite.width = (int)cii.Size.x;
				ImageSprite.height = (int)cii.Size.y;
				ImageSprite.gameObject.transform.localPosition = getPosition(cii);
				break;
			case GuideCharacter.Shop2:
			case GuideCharacter.Shop3:
			case GuideCharacter.Shop4:
			case GuideCharacter.Shop5:
			case GuideCharacter.Shop6:
			case GuideCharacter.Tailor1:
			case GuideCharacter.Tailor2:
				ImageTexture.width = (int)cii.Size.x;
				ImageTexture.height = (int)cii.Size.y;
				ImageTexture.gameObject.transform.localPosition = getPosition(cii);
				break;
		}
	}

	CharacterImageInfo currentCii;

	void setTexture(CharacterImageInfo cii,Action act = null)
	{
		// Image work runs only when the character changes; the same character just reports done
		// and fires the callback.
		if (gcid != cii.Id)
		{
			gcid = cii.Id;
			switch (cii.Id)
			{
				case GuideCharacter.Miala:
				case GuideCharacter.Wiala:
					UISpriteData data = ImageSprite.atlas.GetSprite(cii.TextureName);
					// If the atlas lacks the sprite, the widgets stay as they were, but loading
					// still counts as done.
					if (data != null)
					{
						ImageSprite.spriteName = cii.TextureName;
						setPosition(cii);
						ImageSprite.gameObject.SetActive(true);
						ImageTexture.gameObject.SetActive(false);
						currentCharacterImageObject = ImageSprite.gameObject;
					}
					loadingDoneFlag = true;
					if (act != null)
					{
						act();
					}
					break;
				case GuideCharacter.Shop2:
				case GuideCharacter.Shop3:
				case GuideCharacter.Shop4:
				case GuideCharacter.Shop5:
				case GuideCharacter.Shop6:
				case GuideCharacter.Tailor1:
				case GuideCharacter.Tailor2:
					// Loading stays false and the texture stays invisible until the bundle
					// callback arrives.
					loadingDoneFlag = false;
					ImageTexture.mainTexture = null;
					ImageTexture.alpha = 0f;
					setPosition(cii);
					currentCharacterImageObject = ImageTexture.gameObject;
					GameSystem.Instance.AssetBundleManager.LoadGuideTexture(cii.TextureName, img =>
					{
						if (this == null)
						{	
							// GuideView が破棄されている場合は何もせず戻る(NGUI color 参照でnullException発生するため)
							return;
						}

						var tex = img as Texture;
						// A failed load, meaning a null or non-texture asset, keeps the texture
						// hidden but still marks loading done and runs the callback.
						if (tex != null)
						{
							ImageTexture.mainTexture = tex;
							ImageTexture.alpha = 1f;
							setPosition(cii);
							ImageSprite.gameObject.SetActive(false);
							ImageTexture.gameObject.SetActive(true);
						}
						loadingDoneFlag = true;
						if (act != null)
						{
							act();
						}
					});
					break;
				default:
					// Any other id, None included, hides both images and clears the character
					// object.
					ImageSprite.gameObject.SetActive(false);
					ImageTexture.gameObject.SetActive(false);
					loadingDoneFlag = true;
					currentCharacterImageObject = null;
					if (act != null)
					{
						act();
					}
					break;

			}
		}
		else
		{
			loadingDoneFlag = true;
			if (act != null)
			{
				act();
			}
		}

	}

	void setMessage(MessagePosition pos, string message)
	{
		// Both labels must be assigned; the chosen side gets the message and the other label is
		// hidden.
		if (LeftMessage != null && RightMessage != null)
		{
			switch (pos)
			{
				case MessagePosition.Left:
					LeftMessage.text = AbstractWidget.GetKinsokuText(LeftMessage, message);
					LeftMessage.gameObject.SetActive(true);
					RightMessage.gameObject.SetActive(false);
					break;
				case MessagePosition.Right:
					RightMessage.text = AbstractWidget.GetKinsokuText(RightMessage, message);
					LeftMessage.gameObject.SetActive(false);
					RightMessage.gameObject.SetActive(true);
					break;
			}
		}
	}

	public bool isLoadedCurrentCharacter()
	{
		return loadingDoneFlag;
	}
}
