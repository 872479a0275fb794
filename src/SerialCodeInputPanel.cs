using UnityEngine;

/// <summary>
/// シリアルコードの入力. 特典はギフトボックスに届く.
/// </summary>
public class SerialCodeInputPanel : AbstractPanel
{
	public UIInput SerialCodeInputField;

	private bool isPauseStart;

	public void Initialize()
	{
		initialize();
		if (!WorldData.IsMenu)
		{
			WorldData.PauseAllAnimals(WorldData.PauseMode.Menu);
			isPauseStart = true;
		}
		if (SerialCodeInputField != null)
		{
			SerialCodeInputField.value = null;
		}
	}

	public void DecisionButtonClick()
	{
		string code = (SerialCodeInputField != null && SerialCodeInputField.value != null) ? SerialCodeInputField.value.Trim() : null;
		if (string.IsNullOrEmpty(code))
		{
			playSE("se_cancel");
			return;
		}
		playSE("se_ok");
		// 特典はギフトボックスで受け取るので, 届いたものを確かめに行く
		Root.AddMailPanel();
		Close();
	}

	public override void Close()
	{
		if (isPauseStart)
		{
			isPauseStart = false;
			WorldData.ResumeAllAnimals(WorldData.PauseMode.Menu);
		}
		base.Close();
	}
}
