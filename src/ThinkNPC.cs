/*
 * Advances non-player characters in small batches from three entry points. BackgroundNPC and
 * EscapeNPC both go through npcControl. npcControl tries up to 30 candidates, taking the skip-mode
 * list first and then WorldData.GetActiveAnimal, and returns once the requested number of
 * candidates has been processed. EscapeNPC keeps that requested count in oldMultiCount between
 * calls and moves it by at most one per call. ExecuteNPC instead collects inactive living NPCs and
 * hands them to ExecuteListNPC, which repeats UpdateActionNPC once per unit of stopped time. In
 * each path UpdateTimer runs only after an action succeeds.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// NPCの行動時間を管理するクラス
/// </summary>
public static class ThinkNPC
{
	/// <summary>
	/// PlayerがまだActiveじゃない時やFade中とかプレイヤーが動いていない時の処理
	/// 何もしなければNPCは動かない
	/// </summary>
	public static void BackgroundNPC()
	{
		// Save中
		if(GameSystem.Instance.IsNowSaving)
			return;

		// スキップ移動中もひと目で移動していることが判るようにする
		// Playerの行動だけを見て移動するわけにはいかないので、やや間引くように実行する
		if(WorldData.IsSkipping)
			npcControl(20);
		else
			npcControl(1);
	}

	/// <summary>
	/// 逃走ブロックを抜け出した時の処理、動作時間を感知して制御する
	/// </summary>
	public static void EscapeNPC()
	{
		int frameCount = WorldData.FrameCount;
		int leftCount = oldMultiCount;

		// The count moves one step per call toward a band chosen by the frame count: below 10 it
		// only drops, to 1; below 20 it only drops, to 2; below 30 it moves either way toward 4;
		// otherwise it only rises, to 6. For example, a stored 6 at frame 5 gives 5, then 4 on the
		// next call, and so on down to 1.
		if(frameCount < 10) {
			if(leftCount > 1)
				leftCount--;
		}
		else if(frameCount < 20) {
			if(leftCount > 2)
				leftCount--;
		}
		else if(frameCount < 30) {
			if(leftCount > 4)
				leftCount--;
			else if(leftCount < 4)
				leftCount++;
		}
		else {
			if(leftCount < 6)
				leftCount++;
		}

		// Stored before the call so the next EscapeNPC continues stepping from this value.
		oldMultiCount = leftCount;
		npcControl(leftCount);
	}
	/// <summary>
	/// Starts at 6, the highest value the frame-30-or-more branch raises it to.
	/// </summary>
	private static int oldMultiCount = 6;

	/// <summary>
	/// 指定回数のNPCのみのアクション時間更新処理を実行する
	/// </summary>
	private static bool npcControl(int leftCount)
	{
		// オート＆アトリビュート移動はPlayer以外のNPCのみ実行する
		if(GameSystem.Instance.IsNowSaving)
			return false;
		// Only while skipping: collect living, active, non-event NPCs other than the player. Every
		// collected animal is later handed out first by the main loop, including those passed over
		// in the area pre-move below.
		List<AnimalData> skipNpcList = null;
		if(WorldData.IsSkipping) {
			skipNpcList = new List<AnimalData>();
			foreach(AnimalData animal in WorldData.DictAnimals.Values) {
				if(animal.IsPlayer)
					continue;
				if(!animal.IsLiving)
					continue;		// まだ生存してない場合はとばす
				if(animal.IsEvent)
					continue;		// イベントメンバーの場合はとばす
				if(!animal.IsActive)
					continue;		// 停止してるメンバーはとばす
				skipNpcList.Add(animal);
			}
			if(skipNpcList != null && skipNpcList.Count > 0) {
				foreach(AnimalData animal in skipNpcList) {
					// 赤ちゃんはとばす
					if(animal.IsHuman && (animal.GetHuman.IsBaby || animal.GetHuman.IsFetus))
						continue;
					// スキップ移動時にアトリビュート移動としている者は先に所属エリアを移動しておきます
					if(animal.GoalArea.IsUnknown())
						continue;
					// Only animals whose goal area is known and differs from their current area
					// are moved straight to the goal. Their on-screen view and any pending delayed
					// draw are then dropped, because they have left the visible area.
					AreaName update = AreaName.unknown;
					if(!animal.NowArea.IsEqual(animal.GoalArea))
						update = animal.GoalArea;
					if(update == AreaName.unknown)
						continue;
					animal.ChangeCurrentArea(update, true);
					// View上に表示されている場合は消す
					if(animal.IsView)
						WorldData.EraseAnimalView(animal);
					// 描画特別処理中の場合はキャンセル処理を行う
					if(WorldData.IsDelayDrawing(animal))
						WorldData.CancelWaitDraw(animal);
				}
			}
		}
		// Read once, so every UpdateTimer in this batch uses the same date.
		GameDate nowDate = WorldData.SaveData.Today;
		int activeCount = WorldData.CountActiveAnimals();
		// Caps the number of attempts per call, whatever leftCount asks for.
		if(activeCount > 30)
			activeCount = 30;
		while(activeCount-- > 0) {
			// Active動物未取得の場合は取得しようと試みる
			AnimalData mob = null;
			// Drains the skip list front to back, then falls back to the world's active-animal
			// source. A null from that source ends the batch.
			if(skipNpcList != null && skipNpcList.Count > 0) {
				mob = skipNpcList[0];
				skipNpcList.RemoveAt(0);
			}
			if(mob == null)
				mob = WorldData.GetActiveAnimal();

			// Activeな対象が見つかったら処理開始
			if(mob == null)
				break;

			// プレイヤーと同じエリアにいるか調べる
			bool isSameArea = mob.NowArea == WorldData.PlayerData.NowArea;
			// bStop is true when the NPC is outside the player's area or while skipping. In the
			// player's area during normal play it stays false. An NPC in the delayed-view list
			// still heading elsewhere after 2 or more units of stopped time gets true. Otherwise a
			// delayed-view NPC is skipped, and that skip uses up an attempt but not leftCount.
			bool bStop = false;
			if(mob.NowArea == WorldData.PlayerData.NowArea) {
				bStop = false;
				if(WorldData.IsSkipping) {
					bStop = true;
				} else {
					List<AnimalData> listDelayViewMember = WorldData.ListDelayViewMember;
					if(listDelayViewMember != null && listDelayViewMember.Count > 0 &&
						listDelayViewMember.FindIndex(d => d.AnimalId == mob.AnimalId) >= 0)
					{
						// 通常移動処理中は移動経過時間が2未満だったら移動を行わない
						if(mob.GoalArea.IsEnable() && !mob.NowArea.IsEqual(mob.GoalArea) && mob.StoppedTime(WorldData.SaveData.Today) >= 2)
							bStop = true;
						else
							continue;
					}
				}
			} else {
				bStop = true;
			}

			// 対象のNPC行動用処理を行う、成功していたらタイマーを更新する
			if(WorldData.IsSkipping && mob.IsPlayer)
				continue;
			// After a successful action the timer is stamped with the batch date. An NPC that was
			// in the player's area and has now left loses its view.
			if(mob.UpdateActionNPC(bStop)) {
				mob.UpdateTimer(nowDate);
				// プレイヤーのいるエリアから出て行った場合は表示を消す
				if(isSameArea && !mob.IsPlayer && mob.NowArea != WorldData.PlayerData.NowArea)
					WorldData.EraseAnimalView(mob);
			}

			// 実行回数でリターンする
			if(--leftCount <= 0)
				return true;
			// Moves on to the next candidate until leftCount runs out; a continue above also
			// moves on to the next candidate.
			continue;
		}
		// Reached when attempts or candidates ran out before leftCount hit zero.
		return false;
	}

	/// <summary>
	/// Aliveな仲間を徘徊させる処理、何もしなければ動かない
	/// </summary>
	public static void ExecuteNPC()
	{
		// The candidates are NPCs that are not active, not the player, living, not hidden and not
		// monsters. While skipping all of them qualify; otherwise only those stopped for 1 or more
		// units. Babies are excluded here.
		GameDate update = WorldData.SaveData.Today;
		List<AnimalData> list = new List<AnimalData>();
		foreach(AnimalData animal in WorldData.DictAnimals.Values) {
			// Playerは対象外
			if(animal.IsPlayer)
				continue;

			// Activeなものは対象外
			if(animal.IsActive)
				continue;

			// 死んでいたり、隠れていたり、モンスターは処理しない
			if(!animal.IsLiving || animal.IsHide || animal.IsMonster)
				continue;

			// 通常は1時間以上後の移動タスク時しか処理しない、スキップ中はすべて処理する
			if(WorldData.IsSkipping || animal.StoppedTime(update) >= 1) {
				// 赤ちゃんだったら処理しない
				HumanData human = animal.GetHuman;
				if(human != null && human.IsBaby)
					continue;
				list.Add(animal);
			}
		}
		// Normal play replays up to 8 actions per NPC. Skipping passes 0, which gives exactly one
		// attempt each.
		if(!WorldData.IsSkipping)
			ExecuteListNPC(list, 8);		// 通常時は最大8刻まで
		else
			ExecuteListNPC(list, 0);		// スキップ中は1回だけ実行する
		list = null;
	}
	/// <summary>
	/// Does nothing on a null or empty list.
	/// </summary>
	public static void ExecuteListNPC(List<AnimalData> list, int maxKoku)
	{
		if(list == null || list.Count <= 0)
			return;
		GameDate update = WorldData.SaveData.Today;

		// NPC実行
		foreach(AnimalData animal in list) {
			bool updateTimer = false;
			if(maxKoku > 0) {
				// Replays one action per unit of stopped time, capped at maxKoku. For example,
				// stopped 12 with a cap of 8 gives 8 calls. A stopped time of 0 or less gives no
				// calls and leaves the timer untouched.
				int time = animal.StoppedTime(update);
				if(time > maxKoku)
					time = maxKoku;
				while(time-- > 0) {
					// 成功時のみタイマー更新
					if(animal.UpdateActionNPC(false))
						updateTimer = true;
				}
			} else {
				// 成功時のみタイマー更新
				if(animal.UpdateActionNPC(false))
					updateTimer = true;
			}

			// 移動可能でエリア移動していたらタイマーを更新する
			if(updateTimer)
				animal.UpdateTimer(update);
		}
	}
}
