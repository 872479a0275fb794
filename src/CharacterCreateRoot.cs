/*
 * Root of the character-creation screen. It opens the creation panel when initialized and runs the
 * loading step every frame.
 */
using UnityEngine;

/// <summary>
/// キャラクター作成シーンのUIルート
/// </summary>
public class CharacterCreateRoot : AbstractRoot {

	/// <summary>
	/// キャラクター作成パネルを開く
	/// </summary>
	protected override void initialize() {
		base.initialize();
		AddCharacterCreatePanel();
	}

	private void Update() {
		procNowLoading();
	}

	/// <summary>
	/// キャラクター作成パネルを追加する
	/// </summary>
	public GameObject AddCharacterCreatePanel() {
		CharacterCreatePanel panel = AddPanel<CharacterCreatePanel>();
		// If AddPanel returns no panel, nothing is initialized and objectOf receives null.
		if(panel != null) {
			panel.Initialize();
		}
		return objectOf(panel);
	}
}
