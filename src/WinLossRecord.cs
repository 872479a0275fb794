/*
 * Counts wins and losses and tracks how far a competitor has got in a knockout tournament. Entry
 * or Seed starts a run, and each IncWin or IncLoss both counts the game and moves the result one
 * round on. A larger result number means the run went further, so results can be compared to rank
 * the competitors.
 */
using System;

/// <summary>
/// 勝敗記録と大会の勝ち上がり
/// </summary>
[Serializable]
public class WinLossRecord
{
	/// <summary>大会の結果（大きいほど勝ち上がっている）</summary>
	public enum ResultCode
	{
		None = 0,
		Entry,				// 出場
		FirstLose,			// 1回戦	敗者
		Seed,				// シード（2回戦から）
		FirstWin,			// 1回戦	勝者
		SecondLose,			// 2回戦	敗者
		SecondWin,			// 2回戦	勝者
		SemifinalLose,		// 準決勝	敗者
		SemifinalWin,		// 準決勝	勝者
		FinishSecond,		// 決勝戦	準優勝
		Champion,			// 決勝戦	優勝者
	}

	private ushort win;
	private ushort loss;
	private ResultCode result;

	public WinLossRecord()
	{
		Clear();
	}

	public int Win { get { return win; } }
	public int Loss { get { return loss; } }
	public int All { get { return win + loss; } }
	public ResultCode Result { get { return result; } }

	public void Clear()
	{
		win = 0;
		loss = 0;
		result = ResultCode.None;
	}

	/// <summary>大会に出場</summary>
	public void Entry()
	{
		result = ResultCode.Entry;
	}

	/// <summary>シード出場</summary>
	public void Seed()
	{
		result = ResultCode.Seed;
	}

	public void IncWin()
	{
		// The count stops at 65535 instead of wrapping back to zero.
		if (win < ushort.MaxValue) {
			++win;
		}
		// A seed skips the first round, so its first win lands on SecondWin just as a first-round
		// winner's does. None and the final states are left as they are, so the counts still rise
		// outside a tournament.
		switch (result) {
		case ResultCode.Entry:			result = ResultCode.FirstWin;		break;
		case ResultCode.Seed:
		case ResultCode.FirstWin:		result = ResultCode.SecondWin;		break;
		case ResultCode.SecondWin:		result = ResultCode.SemifinalWin;	break;
		case ResultCode.SemifinalWin:	result = ResultCode.Champion;		break;
		}
	}

	public void IncLoss()
	{
		if (loss < ushort.MaxValue) {
			++loss;
		}
		switch (result) {
		case ResultCode.Entry:			result = ResultCode.FirstLose;		break;
		case ResultCode.Seed:
		case ResultCode.FirstWin:		result = ResultCode.SecondLose;		break;
		case ResultCode.SecondWin:		result = ResultCode.SemifinalLose;	break;
		case ResultCode.SemifinalWin:	result = ResultCode.FinishSecond;	break;
		}
	}

	#region // 5792
	public void Save()
	{
		SaveManager.Write(win);
		SaveManager.Write(loss);
		// The result is written as one byte; Load5792 reads win, loss and result in this same
		// order.
		SaveManager.Write((byte)result);
	}

	public static WinLossRecord Load5792()
	{
		var wl = new WinLossRecord();
		wl.win = SaveManager.ReadUShort();
		wl.loss = SaveManager.ReadUShort();
		wl.result = (ResultCode)SaveManager.ReadByte();
		return wl;
	}
	#endregion
}
