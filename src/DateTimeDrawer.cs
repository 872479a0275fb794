/*
 * Shows the in-game date and time: labels for hour, day and year, a sprite for the current season,
 * and one gauge per hour showing how far the day has run. OnEnable registers listeners on
 * observable properties and Update feeds them each frame. OnDisable switches run off, and the run
 * listener then removes all listeners again so re-enabling starts from none.
 */
using System;
using UnityEngine;

public class DateTimeDrawer : MonoBehaviour {

	public UILabel YearLabel;
	public UILabel DayLabel;
	public UILabel TimeLabel;

	[Serializable]
	public class SeasonMarkInfo {
		public GameDate.Season Season;
		public UISprite Sprite;
	}

	[SerializeField]
	SeasonMarkInfo[] seasonMark;

	ActionPropaty<bool> run = new ActionPropaty<bool>(true);
	ActionPropaty<int> timeValue = new ActionPropaty<int>();
	ActionPropaty<float> timeWork = new ActionPropaty<float>();

	public SliderGauge[] TimerGauges = new SliderGauge[4];

	static GameDate today {
		get {
			return WorldData.SaveData.Today;
		}
	}
	
	void OnEnable() {
		run.Value = true;
		
		timeValue.Value = WorldData.SaveData.Today.Value;
		timeWork.Value = 0.5f;
		
		updateTimeGauges();
		
		run.Add((v) => {
			if (v) {
				// Redraws the labels whenever the date value is set. The day is shown one-based,
				// so ValueDay 0 reads as day 1.
				timeValue.Add((t) => {
					TimeLabel.text = GameDate.HourKokuString(WorldData.SaveData.Today.ValueHour, WorldData.SaveData.Today.ValueKoku);
					DayLabel.text = string.Format(SystemText.DayFormat.GetText(), (today.ValueDay + 1)) + " [" + GameDate.SeasonString(today.ValueSeason4) + "]";
					YearLabel.text = string.Format(SystemText.YearFormat.GetText(), today.ValueYear);
					
					showSeasonImage(today.ValueSeason4);
				});
				
				timeWork.Add((dt) => {
					// Elapsed time builds up from Update; the gauges are redrawn about every half
					// second, and the counter is reset through DirectValue.
					if (dt >= 0.5f) {
						updateTimeGauges();
						timeWork.DirectValue = 0;
					}
				});
			} else {
				run.RemoveAll();
				timeValue.RemoveAll();
				timeWork.RemoveAll();
			}
		});
	}
	
	void OnDisable() {
		run.Value = false;
	}
	
	void Update() {
		if (run.Value) {
			timeValue.Value = WorldData.SaveData.Today.Value;
			timeWork.Value += Time.deltaTime;
		}
	}

	/// <summary>
	/// Hours before the current one are full, later ones are empty, and Limit is skipped. The
	/// current gauge shows the elapsed part of four KokuSec periods, capped at that maximum: if
	/// KokuSec were 60, koku 2 with RunSec 30 gives 150 of 240. TimerGauges is indexed by each
	/// hour's enum value.
	/// </summary>
	void updateTimeGauges() {
		GameDate.Hour currentHour = today.ValueHour;

		var hours = Enum.GetValues(typeof(GameDate.Hour));
		
		foreach (var item in hours) {
			// 次の時刻または最終日へ移行中なら無視
			if ((GameDate.Hour)item == GameDate.Hour.Limit) {
				continue;
			}
			
			SliderGauge gauge = TimerGauges[(int)item];
			if ((GameDate.Hour)item == currentHour) {
				float cur = (int)today.ValueKoku * GameDate.KokuSec + today.RunSec;
				float max = 4 * GameDate.KokuSec;
				if(cur > max){
					cur = max;
				}
				gauge.SetValue(cur, max, false);
			} else if ((int)(GameDate.Hour)item > (int)currentHour) {
				gauge.Empty(false);
			} else if ((int)(GameDate.Hour)item < (int)currentHour) {
				gauge.Full(false);
			}
		}
	}
	
	void showSeasonImage(GameDate.Season season) {
		foreach (var item in seasonMark) {
			item.Sprite.gameObject.SetActive(item.Season == season);
		}
	}
}
