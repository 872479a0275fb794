/*
 * Base class for UI components. It looks up the UI root on first use and caches it, reads player
 * data from the world, and turns buttons off while a loading panel is shown. It plays sound
 * effects only when the game system exists, and the alert button handlers that subclasses override
 * play the default sounds. The static GetKinsokuText helper moves characters that must not start a
 * line to the end of the line before.
 */
using UnityEngine;
using System.Text;

/// <summary>
/// UI部品基底クラス(パネル・セル・描画部品)
/// </summary>
public abstract class AbstractWidget : MonoBehaviour {

	/// <summary>
	/// 行頭に置けない文字(禁則文字)
	/// </summary>
	private const string kinsokuHead = "、。，．・：；？！ゝゞヽヾ々ー）］｝」』】〉》〕’”ぁぃぅぇぉっゃゅょゎァィゥェォッャュョヮヵヶ,.:;?!)]}";

	private AbstractRoot root = null;

	protected AbstractWidget() {}

	/// <summary>
	/// UIルート
	/// </summary>
	protected AbstractRoot Root {
		get {
			// Find runs only while nothing is cached. If it returns null, the lookup is repeated
			// on every later access.
			if(root == null) {
				root = AbstractRoot.Find();
			}
			return root;
		}
	}

	/// <summary>
	/// プレイヤーデータ
	/// </summary>
	protected HumanData playerData {
		get { return WorldData.PlayerData; }
	}

	/// <summary>
	/// ボタンが有効か(ロード中は無効)
	/// </summary>
	protected virtual bool isEnableButtons {
		// If no root can be found, buttons count as enabled.
		get { return Root == null || !Root.IsNowLoadingPanel; }
	}

	/// <summary>
	/// SE再生
	/// </summary>
	/// <param name="fileName">SE名</param>
	protected void playSE(string fileName) {
		if(GameSystem.Instance != null) {
			GameSystem.Instance.AudioManager.PlaySE(fileName);
		}
	}

	/// <summary>
	/// アラートの閉じるボタン(アラートから名前で呼ばれる)
	/// </summary>
	protected virtual void alertCloseButtonClick() {
		playSE("se_cancel");
	}

	/// <summary>
	/// アラートのOKボタン(アラートから名前で呼ばれる)
	/// </summary>
	protected virtual void alertOKButtonClick() {
		playSE("se_ok");
	}

	/// <summary>
	/// 禁則処理したテキストを返す(改行の直後に禁則文字が来たら前の行へ送る)
	/// </summary>
	/// <param name="label">表示先ラベル</param>
	/// <param name="text">テキスト</param>
	public static string GetKinsokuText(UILabel label, string text) {
		if(string.IsNullOrEmpty(text)) {
			return text;
		}
		StringBuilder result = new StringBuilder(text.Length);
		for(int i = 0; i < text.Length; i++) {
			char c = text[i];
			if(c == '\n') {
				// 改行の後ろに続く禁則文字は改行の前に移す
				int j = i + 1;
				// Example: "abc\n、。def" becomes "abc、。\ndef". Every forbidden character in the run
				// right after the newline is moved, not just the first one.
				while(j < text.Length && kinsokuHead.IndexOf(text[j]) >= 0) {
					result.Append(text[j]);
					j++;
				}
				result.Append('\n');
				// Set to j - 1 so that the loop's i++ resumes at the first character that was not
				// moved.
				i = j - 1;
			}
			else {
				result.Append(c);
			}
		}
		return result.ToString();
	}
}
