//重いので釣ってる時だけの操作用として作る
public class FishingData {
	public enum Result {
		None,
		Success,
		Failed,
	};

	private HumanData humanData;

	private MasterFish lotteryFish = null;		//抽選された魚
	private Result result ;			//釣り上げたか

//constructor
	public FishingData(HumanData man) {
		humanData = man;
		result = Result.None;
	}

//property
	public HumanData HumanData { get { return humanData; } }

//method
	//抽選をして釣れた魚を返す
	private MasterFish getFishingLottery(MasterFishLottery.LotteryAttribute attribute, uint lotteryId) {
		var csv = Master.GetFishLotteryResult(lotteryId, attribute);
		if (csv != null) {
			var fish = Master.GetFishRecord(csv.FishId);
			if (fish != null) {
				return fish;
			}
		}
		return null;
	}

	//釣られる予定の魚を返す
	public MasterFish LotteryFish {
		get {
			// The fish is drawn once and cached, so later reads return the same fish; without bait
			// nothing is drawn and the draw is retried on the next read.
			if (lotteryFish == null) {
				var bait = humanData.FishingBaitItem;
				if (bait.IsExist) {
					int point = ZoneData.GetFishingHitValue(humanData.NowArea, WorldData.SaveData.Today);		//ゾーン補正
					bool isHit = humanData.HitOrMiss(point);		//ヒットしたかどうか

					//抽選する
					var attribute = (isHit) ? MasterFishLottery.LotteryAttribute.Hit : MasterFishLottery.LotteryAttribute.Miss;
					// The bait's effect value is used as the fish lottery id.
					var lotteryId = (uint)bait.EffectValue;

					lotteryFish = getFishingLottery(attribute, lotteryId);
				}
			}
			return lotteryFish;
		}
	}

	//結果判定を再判定
	public Result GetResult() {
		if (result == Result.None) {
			var fish = LotteryFish;
			if (fish != null) {
				if (fish.Hp > 0) {
					if (humanData.IsPlayer) {
						//プレイヤーはMINIGAMEで判定するのでNoneのまま・・
						return Result.None;		//現状なし
					} else {
						//キャラの判定は、ひっぱる力を比べれば終わり
						int tensionMax = humanData.FishingTensionMax;
						// With tensionMax 0 or less the result stays None, so the next call checks
						// again.
						if (tensionMax > 0) {
							// hp and power are uint, so the subtraction is done in long and a
							// power above hp gives a rate below 0. Example: Hp 100,
							// Tension 10 gives 70, and with tensionMax 80 the rate is 0.875, a
							// success.
							uint power = fish.Tension*3;
							uint hp = fish.Hp;
							float rate = (float)((long)hp - (long)power) / (float)tensionMax;
							if (rate <= 1 ) {
								result = Result.Success;
							} else {
								result = Result.Failed;
							}
						}
					}
				} else {
					// Returned without being stored, so each call reports success anew.
					return Result.Success;		//HPがない魚は釣り上げ成功
				}
			}
		}
		return result;
	}

	//結果判定
	public void SetResult(Result result) {
		this.result = result;
	}
}
