/*
 * Keeps a sprite showing the marker named by an AnimalData: Initialize stores the data and gets
 * the sprite, and Update then polls MarkerName every frame.
 */
using UnityEngine;


[RequireComponent(typeof(UISprite))]
/// <summary>キャラクターマーカーアイコン</summary>
public class CharacterMarkerIcon : MonoBehaviour
{
	/// <summary>アイコンスプライト</summary>
	private UISprite icon;
	/// <summary>アイコンスプライト</summary>
	public UISprite Icon { get { return icon; } }
	/// <summary>表示中のマーカー</summary>
	private string currentMarker
	{
		get { return (icon != null) ? icon.spriteName : null; }
		set
		{
			if(icon != null)
				icon.spriteName = value;
		}
	}
	/// <summary>動物データ</summary>
	private AnimalData data;


	/// <summary>通常更新</summary>
	private void Update()
	{
		updateIcon();
	}


	/// <summary>初期化</summary>
	public void Initialize(AnimalData ad)
	{
		if(ad == null)
		{
			// Destroy(this) removes only this component, leaving the sprite and its GameObject.
			Destroy(this);
			return;
		}

		data = ad;

		icon = GetComponent<UISprite>();

		updateIcon();
	}


	/// <summary>アイコンの更新</summary>
	private void updateIcon()
	{
		if(data != null)
		{
			var marker = data.MarkerName;
			// The sprite is written only when the name differs, so an unchanged marker is not
			// reassigned each frame.
			if(currentMarker != marker)
				currentMarker = data.MarkerName;
		}
	}
}
