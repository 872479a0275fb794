/*
 * Receives the day's login reward for the player and shows its day and item names, pausing animals
 * in login-bonus mode only while something is shown. Closing resumes that pause if it was started,
 * then calls the finish callback once with the shown data.
 */
using UnityEngine;
using System.Text;

/// <summary>
/// ログイン報酬. その日の分を受け取って見せる.
/// </summary>
public class LoginBonusPanel : AbstractPanel
{
	public delegate void FinishDelegate(LoginbonusData loginbonusData);

	public UILabel DayLabel;
	public UILabel RewardLabel;

	private FinishDelegate finishDelegate;
	private LoginbonusData data;
	private bool isPauseStart;

	/// <summary>
	/// 初期化. 今日の分を受け取り済みなら, isForce の時だけ最後の分を見せる.
	/// </summary>
	public void Initialize(bool isForce, FinishDelegate finishDelegate)
	{
		this.finishDelegate = finishDelegate;
		initialize();

		// isForce falls back to the last received reward when today's is already taken.
		data = LoginbonusData.Receive(playerData);
		if (data == null && isForce)
		{
			data = LoginbonusData.Last;
		}
		// With nothing to show, the panel closes at once without pausing, and the callback
		// receives the data, which may be null.
		if (data == null || data.Rewards.Count == 0)
		{
			Close();
			return;
		}

		WorldData.PauseAllAnimals(WorldData.PauseMode.LoginBonus);
		isPauseStart = true;
		addCommonParts(SystemText.NoticeLoginbonus.GetText(), true, true);
		if (DayLabel != null)
		{
			DayLabel.text = string.Format(SystemText.DayFormat.GetText(), data.Day);
		}
		if (RewardLabel != null)
		{
			StringBuilder text = new StringBuilder();
			foreach (MasterLoginbonus m in data.Rewards)
			{
				text.AppendLine(m.ItemName);
			}
			RewardLabel.text = text.ToString();
		}
		playSE("se_get");
	}

	public override void Close()
	{
		// Repeated Close calls return here, so the resume and the callback happen only once.
		if (isClosed)
		{
			return;
		}
		if (isPauseStart)
		{
			isPauseStart = false;
			WorldData.ResumeAllAnimals(WorldData.PauseMode.LoginBonus);
		}
		base.Close();
		// The callback runs after the panel has closed and is cleared so it fires only once.
		if (finishDelegate != null)
		{
			finishDelegate(data);
			finishDelegate = null;
		}
	}
}
