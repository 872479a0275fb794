/*
 * Ranks every person in the world on one of four tabs: money, or job, school or explore points.
 * Each person is shown in a recycling grid. createCellList sorts, filters by adulthood and ranks
 * the people into allHumans. The grid's onInitializeItem callback then gives a cell the entry at
 * the index being shown. The list starts scrolled to the player's position, and there are buttons
 * to jump to the top or back to the player. Opening pauses the animals in Ranking mode, and Close
 * removes the callback and resumes them.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

public class KingdomRankingPanel : AbstractPanel {
	
	public enum Tab {
		None,
		Money,			// マネー
		JobPoint,		// 仕事
		SchoolPoint,	// ヒロイン
		ExplorePoint,	// ギャル
	}

	#region シリアライズ変数
	[SerializeField] private UILabel MessageLabel;
	[SerializeField] private LightweightGrid grid;
	[SerializeField] private UIButton TopButton;
	[SerializeField] private UIButton MyselfButton;
	#endregion


	/// <summary>
	/// A snapshot of one row: the person, the two values shown for the tab, and the rank worked out
	/// when the list was built.
	/// </summary>
	public class HumanCellData {

		public HumanData Target;
		public int Now1;
		public int Now2;
		public int Rank;

		public HumanCellData(HumanData target, int now1, int now2, int rank) {
			Target = target;
			Now1 = now1;
			Now2 = now2;
			Rank = rank;
		}
	}

	List<HumanCellData> allHumans = new List<HumanCellData>();

	/// <summary>
	/// Index of the player in allHumans. It stays 0 when the player was filtered out or is absent.
	/// </summary>
	int playerIndex;

	int cellHeight;

	Tab currentTab;
	public Tab CurrentTab {
		get { return currentTab; }
	}

    Vector2 clipOffset;

    Vector3 localPosition;

	public override void Close() {

		if (grid != null) {
			// Drops the callback, which captures this panel and its allHumans, before the panel is
			// closed.
			grid.onInitializeItem = null;
		}

		WorldData.ResumeAllAnimals(WorldData.PauseMode.Ranking);

		base.Close();
	}

    public void Initialize(Tab tab) {

		// If any of these four references is null, the panel stays unbuilt and the animals are not
		// paused.
		if(UnityUtility.AnyNull(MessageLabel, grid, TopButton, MyselfButton)){ return; }

		addCommonParts(SystemTextExt.GetText(SystemText.TitleKingdomRanking), true, true);
		
		base.initialize();

		WorldData.PauseAllAnimals(WorldData.PauseMode.Ranking);

		// currentTab starts as None, so any real tab passes the change check here; with false, the
		// list is built below only once, after the callback exists.
		changeTab(tab, false);

		grid.onInitializeItem = (GameObject gobj, int realIndex)=>{
			KingdomRankingCell cell = ((gobj == null) ? null : gobj.GetComponent<KingdomRankingCell>());
			if (cell != null) {

				//0以上なら配列のデータを作成し、Cellにデータをセットする
				HumanCellData data = (realIndex < 0 || realIndex >= allHumans.Count) ? null : allHumans[realIndex];
				if (data != null) {
					cell.Initialize(this, data.Target, data.Now1, data.Now2, data.Rank);
				}
				//-1 の時は枠がループして新しく表示される要素
				//現在追加できる要素がなさい時は空表示用い 空白のプレートのCell が作られて０が入る
				else {
					cell.Initialize(this, null, 0, 0, 0);
				}
			}
		};

		createCellList();


		//上へ
		NGUIUtility.SetButtonEvent(TopButton, new EventDelegate.Callback(() => {
			if (IsEnableButtons) {
				playSE("se_ok");
				grid.ResetScrollViewPosition(0);
			}
		}));

		//自分へ
		NGUIUtility.SetButtonEvent(MyselfButton, new EventDelegate.Callback(() => {
			if (IsEnableButtons) {
				playSE("se_ok");
				grid.ResetScrollViewPosition(playerIndex);
			}
		}));
    }


	// ソート関数
	private int getUnit1Value(HumanData humanData) {
		switch (currentTab) {
			case Tab.Money: return humanData.Money;
			case Tab.JobPoint: return humanData.JobPointTotal;
			case Tab.ExplorePoint: return humanData.ExplorePointTotal;
			case Tab.SchoolPoint: return humanData.SchoolPointTotal;
		}
		return 0;
	}
	/// <summary>
	/// The secondary value, used to break ties; Money has none and yields 0.
	/// </summary>
	private int getUnit2Value(HumanData humanData) {
		switch (currentTab) {
			case Tab.JobPoint: return humanData.JobPointLocal;
			case Tab.ExplorePoint: return humanData.ExplorePointLocal;
			case Tab.SchoolPoint: return humanData.SchoolPointLocal;
		}
		return 0;
	}
	/// <summary>
	/// Sorts in descending order: a larger total comes first, and when totals are equal a larger
	/// local value does.
	/// </summary>
	private int sortFunc(HumanData a, HumanData b){
		int num = getUnit1Value(b) - getUnit1Value(a);
		if(num == 0){
			num = getUnit2Value(b) - getUnit2Value(a);
		}
		return num;
	}

	// リストを作成する
    protected void createCellList() {

        List<HumanData> list = WorldData.GetHumans();

		list = (list ?? new List<HumanData>());

        list.Sort(sortFunc);


		// updateNoCellLabelとかが悲しい感じだったので自分で...
		// universalIndexは元データを走査するときに進める
		allHumans.Clear();
		// prev starts at 0, and rank changes only when a value is lower than the one kept before
		// it. So values 900, 900, 400 give ranks 1, 1, 3. universalIndex counts only the people
		// who are kept, so filtered-out people leave no gaps.
		int rank = 1;
		int prev = 0;
		int universalIndex = 0;
        playerIndex = 0;

        for (int i = 0; i < list.Count; ++i) {
            
			HumanData humanData = list[i];
			if (humanData == null) { continue; }


            // 表示タブが仕事採用の時は、子供を除く
            if (currentTab == Tab.JobPoint && !humanData.IsAdult) {
                continue;
            }

            // 表示タブがヒロイン採用の時は大人を除く
            if (currentTab == Tab.SchoolPoint && humanData.IsAdult) {
                continue;
            }

			// そんなに計算コスト掛からなそうなのでソートより後で...
			int value = getUnit1Value(humanData);
			int value2 = getUnit2Value(humanData);

			// 表示後から計算してるので現在の表示値のガチャと比較できるからここに...
			if (value < prev)
			{
				rank = universalIndex + 1;
			}
			prev = value;

            if (humanData.IsPlayer) {
                playerIndex = universalIndex;
            }

			//順位情報を管理するグローバル配列に対象と表示値とランクでセットする
			allHumans.Add(new HumanCellData(humanData, value, value2, rank));
			++universalIndex;
        }

		// データの数をセット
		grid.Set(allHumans.Count);

		// 自分をセンターで...
		grid.ResetScrollViewPosition(playerIndex);
    }

	public void Tab1ButtonClick() {
		changeTab(Tab.Money, true);
    }

    public void Tab2ButtonClick() {
		changeTab(Tab.JobPoint, true);
    }
    
    public void Tab3ButtonClick() {
		changeTab(Tab.SchoolPoint, true);
	}

    public void Tab4ButtonClick() {
		changeTab(Tab.ExplorePoint, true);
    }

	private void changeTab(Tab tab, bool isReflesh)
	{
		if (tab != currentTab) {

			currentTab = tab;
			// Tab values are shifted down by one to match the toggle order: Money 0, JobPoint 1,
			// SchoolPoint 2, ExplorePoint 3.
			toggleController.SetActiveToggle(((int)tab) - 1);

			if (MessageLabel != null) {

				switch (tab) {
					case Tab.Money:
						MessageLabel.text = SystemTextExt.GetText(SystemText.KingdomRankingMoney);
						break;
					case Tab.JobPoint:
						MessageLabel.text = SystemTextExt.GetText(SystemText.KingdomRankingJobPoint);
						break;
					case Tab.ExplorePoint:
						MessageLabel.text = SystemTextExt.GetText(SystemText.KingdomRankingExplorePoint);
						break;
					case Tab.SchoolPoint:
						MessageLabel.text = SystemTextExt.GetText(SystemText.KingdomRankingSchoolPoint);
						break;
				}

			}

			// A list rebuild also scrolls the grid back to the player's position.
			if(isReflesh){
				createCellList();
			}
			playSE("se_tab");
		}
	}

}
