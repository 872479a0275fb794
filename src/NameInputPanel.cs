/*
 * Lets the player type a name for a character or an item. On Decide the name is checked, and only
 * a valid name closes the panel and goes to the finish callback in trimmed form. checkName holds
 * the shared rules; the mode picks the length limit and the empty-name message. Animals are paused
 * from Initialize until the first Close.
 */
using UnityEngine;

/// <summary>
/// 名前入力パネル(人物・道具の名前)
/// </summary>
public class NameInputPanel : AbstractPanel
{
	public enum Modes
	{
		CharacterName,
		ItemName,
	}

	public delegate void FinishDelegate(string inputName);

	public UILabel MessageLabel;
	public UILabel TitleLabel;
	public UIInput NameInputField;

	private Modes mode;
	private FinishDelegate finishDelegate;

	/// <summary>
	/// 名前に使えない文字(表示の書式に使う文字と改行)
	/// </summary>
	private const string illegalCharacters = "[]\n\r\t";

	/// <summary>
	/// 人物の名前を確かめる. 前後の空白を除いた名前を返し, 使えない時は errorMessage に理由を入れる.
	/// </summary>
	public static string CheckCharacterName(string name, out string errorMessage)
	{
		return checkName(name, WorldData.CharacterNameLimit, SystemText.CharacterNameEmpty, out errorMessage);
	}

	private static string checkName(string name, int limit, SystemText empty, out string errorMessage)
	{
		errorMessage = null;
		// Trimming comes first, so the limit and the character check apply to the trimmed text,
		// and a name of only spaces counts as empty.
		string result = (name != null) ? name.Trim() : null;
		// Only the first failing rule is reported. The trimmed name is returned even on error, so
		// callers must check errorMessage.
		if (string.IsNullOrEmpty(result))
		{
			errorMessage = empty.GetText();
		}
		else if (result.Length > limit)
		{
			// Example: with a limit of 8, a trimmed name of 9 characters fails, and 8 is put into
			// the format text.
			errorMessage = string.Format(SystemText.AccountInputNameLimit.GetText(), limit);
		}
		else if (result.IndexOfAny(illegalCharacters.ToCharArray()) >= 0)
		{
			errorMessage = SystemText.AccountInputNameIllegalCharacter.GetText();
		}
		return result;
	}

	public void Initialize(Modes mode, string defaultName, string message, string title, FinishDelegate finishDelegate)
	{
		initialize();
		this.mode = mode;
		this.finishDelegate = finishDelegate;
		WorldData.PauseAllAnimals(WorldData.PauseMode.Etc);

		if (MessageLabel != null)
		{
			MessageLabel.text = GetKinsokuText(MessageLabel, message);
		}
		if (TitleLabel != null)
		{
			TitleLabel.text = title;
		}
		if (NameInputField != null)
		{
			NameInputField.value = defaultName;
		}
	}

	public void DecisionButtonClick()
	{
		string errorMessage;
		string inputName = checkName(NameInputField != null ? NameInputField.value : null,
			(mode == Modes.ItemName) ? WorldData.ItemNameLimit : WorldData.CharacterNameLimit,
			(mode == Modes.ItemName) ? SystemText.ItemNameInputMessage : SystemText.CharacterNameEmpty, out errorMessage);
		if (errorMessage != null)
		{
			playSE("se_cancel");
			Root.AddAlertPanel(AbstractRoot.AlertType.Normal, errorMessage,
				new AlertPanel.ButtonParam(SystemText.OK.GetText(), null, null, true, AtlasImage.button_foot_green));
			return;
		}

		playSE("se_ok");
		// Close runs before the callback, and the callback is cleared, so the name is delivered
		// once.
		Close();
		if (finishDelegate != null)
		{
			finishDelegate(inputName);
			finishDelegate = null;
		}
	}

	public override void Close()
	{
		if (!isClosed)
		{
			WorldData.ResumeAllAnimals(WorldData.PauseMode.Etc);
		}
		base.Close();
	}
}
