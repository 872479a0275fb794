/*
 * Shows the hooked fish and the tension figures while animals are paused in fishing mode, then
 * settles the catch once. Both the pull and the give-up paths go through finish, which stores the
 * result, closes the panel and hands the FishingData to the human's EndFishing.
 */
using UnityEngine;

/// <summary>
/// 大物がかかった時の釣り. 引き上げるか逃げられるか.
/// </summary>
public class FishingActionPanel : AbstractPanel
{
	public UILabel FishNameLabel;
	public UILabel TensionLabel;

	private FishingData fishingData;

	public void Initialize(FishingData fishingData)
	{
		this.fishingData = fishingData;
		WorldData.PauseAllAnimals(WorldData.PauseMode.Fishing);
		base.initialize();

		MasterFish fish = fishingData.LotteryFish;
		if (FishNameLabel != null)
		{
			FishNameLabel.text = (fish != null) ? fish.Name : null;
		}
		if (TensionLabel != null)
		{
			// A missing fish shows 0 as its tension.
			TensionLabel.text = string.Format("{0}/{1}", (fish != null) ? fish.Tension : 0, fishingData.HumanData.FishingTensionMax);
		}
	}

	/// <summary>
	/// 引き上げる. 竿の強さが魚の力に勝れば釣れる.
	/// </summary>
	public void PullButtonClick()
	{
		MasterFish fish = fishingData.LotteryFish;
		int tensionMax = fishingData.HumanData.FishingTensionMax;
		FishingData.Result result = FishingData.Result.Failed;
		if (fish != null && tensionMax > 0)
		{
			// The catch succeeds when Hp minus three times Tension is at most tensionMax. For
			// example, Hp 50, Tension 10 and tensionMax 25 give (50 - 30) / 25 = 0.8, a success. A
			// missing fish, or tensionMax of 0 or less, fails.
			float rate = ((float)fish.Hp - (float)fish.Tension * 3f) / (float)tensionMax;
			result = (rate <= 1f) ? FishingData.Result.Success : FishingData.Result.Failed;
		}
		finish(result);
	}

	/// <summary>
	/// 諦める
	/// </summary>
	public override void CloseButtonClick()
	{
		playSE("se_cancel");
		finish(FishingData.Result.Failed);
	}

	private void finish(FishingData.Result result)
	{
		fishingData.SetResult(result);
		// Close runs before EndFishing, so animals are resumed before the human leaves the fishing
		// state.
		Close();
		Human human = fishingData.HumanData.HumanObject;
		if (human != null)
		{
			human.EndFishing(fishingData);
		}
	}

	public override void Close()
	{
		// Once isClosed is set, a repeated Close skips the resume, so the fishing pause is lifted
		// only once.
		if (!isClosed)
		{
			WorldData.ResumeAllAnimals(WorldData.PauseMode.Fishing);
		}
		base.Close();
	}
}
