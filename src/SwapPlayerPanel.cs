/// <summary>
/// PCの交代を行うパネル
/// </summary>
public class SwapPlayerPanel : AbstractPanel
{
	/// <summary>
	/// Mode picks the alert: Admission is a large notice with swap or later, Graduation an
	/// important prompt whose refusal asks again, Talk a confirmation with swap or quit.
	/// </summary>
	public enum Mode
	{
		Admission,
		Graduation,
		Talk,
	}
	/// <summary>
	/// New player character passed to the slot list panel when swap is chosen.
	/// </summary>
	private HumanData newPC;

	/// <summary>
	/// パネルを初期化する
	/// </summary>
	public void Initialize(Mode mode, HumanData newPC)
	{
		initialize();
		// Animals stay paused in Swap mode while the panel is open and only Close resumes them, so
		// leaving the panel any other way would leave them paused.
		WorldData.PauseAllAnimals(WorldData.PauseMode.Swap);
		this.newPC = newPC;
		switch (mode) {
		case Mode.Admission:
			Root.AddAlertPanel(
				AbstractRoot.AlertType.Large,
				SystemText.SwapPlayerAdmission.GetText(),
				new AlertPanel.ButtonParam[] {
					new AlertPanel.ButtonParam(SystemText.ButtonSwapPC.GetText(), this.gameObject, "swapPCButtonClick", true),
					new AlertPanel.ButtonParam(SystemText.Later.GetText(), this.gameObject, "CloseButtonClick", true),
				},
				SystemText.Notice.GetText()); break;
		case Mode.Graduation:
			// No comes first here and leads to a second confirmation instead of closing; the
			// heading is wrapped in NGUI color tags to show in red.
			Root.AddAlertPanel(
				AbstractRoot.AlertType.Normal,
				SystemText.SwapPlayerGraduation.GetText(),
				new AlertPanel.ButtonParam[] {
					new AlertPanel.ButtonParam(SystemText.No.GetText(), this.gameObject, "notSwapButtonClick", true),
					new AlertPanel.ButtonParam(SystemText.ButtonSwapPC.GetText(), this.gameObject, "swapPCButtonClick", true),
				},
				"[ff0000]" + SystemText.Important.GetText() + "[-]"); break;
		case Mode.Talk:
			Root.AddAlertPanel(
				AbstractRoot.AlertType.Normal,
				SystemText.SwapPlayerTalk.GetText(),
				new AlertPanel.ButtonParam[] {
					new AlertPanel.ButtonParam(SystemText.ButtonSwapPC.GetText(), this.gameObject, "swapPCButtonClick", true),
					new AlertPanel.ButtonParam(SystemText.Quit.GetText(), this.gameObject, "CloseButtonClick", true),
				},
				SystemText.Confirm.GetText()); break;
		}
	}
	/// <summary>
	/// パネルを閉じる
	/// </summary>
	public override void Close()
	{
		// Resumes before the base close, matching the pause made in Initialize.
		WorldData.ResumeAllAnimals(WorldData.PauseMode.Swap);
		base.Close();
	}
	
	/// <summary>
	/// スロットリストパネルを表示する + 閉じる
	/// </summary>
	private void swapPCButtonClick()
	{
		// A slot is appended before the slot list opens with newPC; Close then resumes the
		// animals.
		WorldData.PlayerData.AppendSlotPC();
		Root.AddCharacterSlotListPanel(newPC);
		playSE("SE_ok");
		Close();
	}

	/// <summary>
	/// 交代しないことを最終確認する
	/// </summary>
	private void notSwapButtonClick()
	{
		// Second confirmation: swapping is still offered, and Yes closes through CloseButtonClick
		// without a swap. Handlers are named by string, so these methods must keep their names.
		Root.AddAlertPanel(
			AbstractRoot.AlertType.Normal,
			SystemText.NotSwapConfirm.GetText(),
			new AlertPanel.ButtonParam[] {
				new AlertPanel.ButtonParam(SystemText.ButtonSwapPC.GetText(), this.gameObject, "swapPCButtonClick", true),
				new AlertPanel.ButtonParam(SystemText.Yes.GetText(), this.gameObject, "CloseButtonClick", true),
			},
			SystemText.FinalConfirm.GetText());
		playSE("SE_ok");
	}
}
