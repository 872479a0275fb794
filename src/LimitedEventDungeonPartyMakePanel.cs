/*
 * Builds the party-selection lists for limited-event dungeons and offers the player's other PC
 * save slots as temporary members. initialize creates one temporary human per occupied slot other
 * than the current one, giving each a weapon and the player's skills. getWaitList builds the
 * candidate list once: slot PCs first, then family, good friends, owned IsImu animals and
 * requested free animals, skipping duplicates and finally removing the player. StartDungeon saves
 * each slot's rental weapon id after a successful start.
 */
using System;
using System.Collections.Generic;

public class LimitedEventDungeonPartyMakePanel : DungeonPartyMakePanel
{
	private List<AnimalData> slotList;

	protected override void initialize()
	{
		base.initialize ();

		// The current slot is skipped so the player is never offered as their own temporary
		// member.
		byte currentWrapSlotNo = playerData.WrapSlotNo;

		// PC用の空きスロットに自分自身は含めない
		slotList = new List<AnimalData> ();
		HumanData h = WorldData.PlayerData;
		// Slots are numbered from 1 through LimitSlot inclusive.
		for (int i = 1; i <= WorldData.SaveData.LimitSlot; i++) {
			if ( i == currentWrapSlotNo ) { continue; }

			SaveInfo.SlotPC slideSaveData = WorldData.SaveData.GetSlotPC( i );
			if( slideSaveData != null ) {
				WeaponData wd = WeaponData.None;

				// A saved rental id is kept only when the weapon is found in User.Weapon and is
				// not the one the player holds; the found weapon is cloned. Otherwise the saved id
				// is reset to 0.
				uint weaponId = WorldData.SaveData.LoadRentalWeaponId( i );
				if( weaponId != 0 ) {
					wd = User.Weapon!=null?User.Weapon.Find( (WeaponData f) => { return f.WeaponId==weaponId; } ):WeaponData.None;
					if( wd.IsExist && h.WeaponId!=weaponId ) {
						wd = WeaponData.Clone(wd);
					} else {
						WorldData.SaveData.SaveRentalWeaponId( i, 0 );
						weaponId = 0;
						wd = WeaponData.None;
					}
				}
				// When no rental weapon applies, the slot's default weapon is used. DefaultMark
				// marks it so StartDungeon will not save it as a rental.
				if( !wd.IsExist ) {
					wd = new WeaponData(slideSaveData.DefaultWeaponId);
					wd.DefaultMark = true;
				}

				HumanData wrapHumanData = slideSaveData.CreateTempHumanData( wd );
				if ( wrapHumanData != null ) {
					wrapHumanData.SetWrapSlotPC( (byte)i );
					// スキルを受け渡す
					foreach (SkillData skill in playerData.Skills) {
						wrapHumanData.AddSkill (skill, false);
					}
					slotList.Add( wrapHumanData );
				}
			}
		}

	}

	protected override List<AnimalData> getWaitList()
	{
		// The list is built once and reused while waits is non-null.
		if( this.waits == null )
		{
			this.waits = new List<AnimalData>();

			///////////////////////////////////
			// 空きPCスロットをリストの先頭へ //
			///////////////////////////////////
			for ( int i = 0; i < slotList.Count; ++ i ) {
				AnimalData animal = slotList[i];
				this.waits.Add( animal );
			}

			//////////////////////////////
			// 家族と友達を待機リストへ //
			//////////////////////////////
			List<HumanData> humanList = playerData.ListFamily;
			if( humanList != null )
			{
				foreach ( HumanData human in humanList )
				{
					if( human != null && human.IsCanDungeon && ! waits.Contains(human) ) {
						this.waits.Add(human);
					}
				}
			}

			if ( playerData.ListFriends != null ) {
				for ( int i = 0; i < playerData.ListFriends.Length; ++ i )
				{
					AnimalData animal = playerData.ListFriends[i].Data;
					// Friends are added only if they are human, able to enter the dungeon, and
					// rated IsOverGoodFriend.
					if ( animal != null && animal.IsCanDungeon && animal.IsHuman && playerData.ListFriends[i].IsOverGoodFriend && ! waits.Contains(animal) )
					{
						this.waits.Add(animal);
					}
				}
			}

			/////////////////
			// 飼育者の子供//
			/////////////////
			List<AnimalData> imuList = new List<AnimalData>();
			foreach( AnimalData a in WorldData.DictAnimals.Values )
			{
				if( a.IsCanDungeon && a.IsImu && a.GetImu.IsOwner( playerData ) )
				{
					imuList.Add( a );
				}
			}
			if( imuList != null )
			{
				foreach( AnimalData a in imuList )
				{
					if( ! waits.Contains( a ) )
					{
						this.waits.Add( a );
					}
				}
			}
			
			////////////////////////
			// 依頼された子供たち //
			////////////////////////
			List<AnimalData> freeAnimalList = WorldData.GetDungeonWaitFreeAnimals(controller.CurrentArea);
			// Requested free animals come from the controller's current area. After this step the
			// player is removed unconditionally.
			if ( freeAnimalList != null ) {
				foreach ( AnimalData animal in freeAnimalList ) {
					if ( animal != null && animal.IsCanDungeon && ! waits.Contains(animal) )
					{
						this.waits.Add( animal );
					}
				}
			}

			/////////////
			// プレイヤー　無条件で外す
			/////////////
			waits.Remove(playerData);
			

		}
		return this.waits;
	}

	public override bool InvitationMember( AnimalData ad )
    {
		if ( ad != null ) {
			string message = null;
			// Members already in a dungeon, or humans with a schedule reservation or home
			// restraint, get an alert with an OK button and the method returns false. Accepted
			// wrap-slot PCs first trigger the FirstAddCSC tutorial and then follow the base
			// invitation.
			if ( ad.IsDungeon ) {
				message = string.Format( SystemTextExt.GetText( SystemText.LimitedEventDungeonCannotInvite ), ad.FullName );
			} else {
				HumanData human = ad.GetHuman;
				if ( human != null ) {
					if ( GameSystem.Instance.ScheduleManager.TestReserve( human ) || human.IsHomeRestraint ) {
						message = string.Format( SystemTextExt.GetText( SystemText.LimitedEventDungeonCannotInvite ), ad.FullName );
					}
				}
			}
			if ( message != null ) {
				Root.AddAlertPanel( AbstractRoot.AlertType.Normal, message, new AlertPanel.ButtonParam( SystemTextExt.GetText( SystemText.OK ), gameObject, "alertOKButtonClick", true, AtlasImage.button_foot_green ), null, true);
			} else {
				if ( ad.IsWrapSlotPC ) {
					WorldData.TutorialInfo.Panel( playerData, TutorialData.ID.FirstAddCSC );
				}
				return base.InvitationMember( ad );
			}
		}
		return false;
    }
	
	/// <summary>開始する</summary>
	/// <returns>陣形設定画面に行った場合はtrueを返す</returns>
	public override bool StartDungeon()
	{
		// After a successful base start, each slot's wrap human saves its weapon id when it is not
		// the player and holds an existing non-default weapon. Every other slot saves 0, which
		// clears older rentals.
		if ( base.StartDungeon() ) {
			// PCが借りた武器を保存する
			for ( int i = 1; i <= WorldData.SaveData.LimitSlot; i ++ ) {
				HumanData h = WorldData.SaveData.GetSlotWrapHuman( i );
				uint weaponId = (h!=null && !h.IsPlayer && h.Weapon.IsExist && !h.Weapon.DefaultMark)?h.WeaponId:0;
				WorldData.SaveData.SaveRentalWeaponId( i, weaponId );
			}
			return true;
		}
		return false;
	}
}
