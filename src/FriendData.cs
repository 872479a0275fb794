/*
 * Tracks the player's relationship with each other person: a rank, an impression score, a 16-bit
 * flag field whose low byte holds a sticky-note number, and a snapshot of the person's looks taken
 * when a talk ends, which the IsChange checks compare with the live person. FriendData is a
 * serializable class with the core fields, and the FriendInfo struct can be built from it.
 * Save5792 and Load5792 write and read FriendInfo through SaveManager in a fixed order. Because
 * FriendInfo is a struct, changes made through a copy do not reach the stored value. Rank moves go
 * through guarded transition methods, and GetLabel turns a rank into display text.
 */
using System;

//友達度テキスト表示用
internal static class FriendRankExt {
	/// <summary>
	/// The label array is built from system texts on the first call and reused after that. It is
	/// indexed by the rank's integer value, so its entries must stay in the same order as the
	/// FriendRank values. Any value outside the array gives null.
	/// </summary>
	public static string GetLabel(this FriendRank self) {
		if (labels == null) {
			labels = new string[] {
				SystemText.FriendRankUnknown.GetText(),	//FriendRank.Unknown
				SystemText.FriendRankAcquaintance.GetText(), //FriendRank.Acquaintance
				SystemText.FriendRankDontLike.GetText(), //FriendRank.DontLike
				SystemText.FriendRankFriends.GetText(),	//FriendRank.Friends
				SystemText.FriendRankDisagreeable.GetText(),	//FriendRank.Disagreeable
				SystemText.FriendRankGoodFriend.GetText(),	//FriendRank.GoodFriend
				SystemText.FriendRankRival.GetText(),	//FriendRank.Rival
				SystemText.FriendRankBestFriend.GetText(), //FriendRank.BestFriend
				SystemText.FriendRankFreshLover.GetText(),	//FriendRank.FreshLover
				SystemText.FriendRankHandLover.GetText(),	//FriendRank.HandLover
				SystemText.FriendRankKissLover.GetText(),	//FriendRank.KissLover
				SystemText.FriendRankOldLover.GetText(),	//FriendRank.OldLover
				SystemText.FriendRankFiance.GetText(), //FriendRank.Fiance
				SystemText.FriendRankHusband.GetText(),	//FriendRank.Husband
			};
		}
		if (labels != null) {
			var i = (int)self;
			if (0<=i && i < labels.Length) return labels[i];
		}
		return (string)null;
	}
	private static string[] labels = null;
}

//所有データ(セーブして残すもの)
[Serializable]
public class FriendData {
	public const int ImpEngagement = 20000;		//指輪に必要な好感度

	/// <summary>
	/// Not saved; Data finds it again by who when it is needed.
	/// </summary>
	[NonSerialized]
	private AnimalData animalData = null;
	private uint who;

	private byte rank = (byte)FriendRank.Unknown;
	private short impression = 0;		//好感度
	
	//	メモ帳
	private ushort userMark = 0;

	/// <summary>
	/// Filled only by UpdateAppearanceTalkEnd, as a copy of the person's appearance together with
	/// the item ids below.
	/// </summary>
	private AppearanceData saveAppearance = null;	//背の高さと眉の太さのみ有
	private uint curCostume = 0;
	private uint curGlass = 0;
	private uint curShoulder = 0;
	private uint curHead = 0;
	private uint curHip = 0;

	//人間用のコンストラクタ
	public FriendData(AnimalData _aData) {
		// Both constructors start at Acquaintance with zero impression and take a looks snapshot
		// at once.
		who = _aData.AnimalId;
		setRank(FriendRank.Acquaintance);
		impression = 0;
		this.animalData = _aData;
		userMark = 0;
		UpdateAppearanceTalkEnd();
	}
	//load用コンストラクタ
	public FriendData(uint _who) {
		// animalData starts null, so the snapshot goes through Data and looks the person up by
		// _who.
		who = _who;
		setRank(FriendRank.Acquaintance);
		impression = 0;
		this.animalData = null;
		userMark = 0;
		UpdateAppearanceTalkEnd();
	}

	public AnimalData Data {
		get {
			if (animalData == null) animalData = WorldData.FindAnimal(who);
			return animalData;
		}
	}
	public uint Who { get { return who; } }
	public FriendRank Rank { get { return (FriendRank)rank; } }
	private void setRank(FriendRank newRank) { rank = (byte)newRank; }
	public int Impression { get { return (int)impression; } }

	public ushort UserMark { get { return userMark; } }

	public AppearanceData Appearance { get { return saveAppearance; } }
	public uint Costume { get { return curCostume; } }
	public uint Glass { get { return curGlass; } }
	public uint Shoulder { get { return curShoulder; } }
	public uint Head { get { return curHead; } }
	public uint Hip { get { return curHip; } }

	/// <summary>
	/// When no human is found, the previous snapshot is kept. Otherwise it copies the appearance,
	/// the costume and four accessory slots, and clears the person's travel gifts.
	/// </summary>
	public void UpdateAppearanceTalkEnd() {
		var man = (Data != null) ? Data.GetHuman : null;
		if (man != null) {
			saveAppearance = new AppearanceData(man.Appearance);
			curCostume = man.CurrentCostumeItemId;
			curGlass = man.GetCurrentAccessory(AccessoryType.Glass);
			curShoulder = man.GetCurrentAccessory(AccessoryType.Shoulder);
			curHead = man.GetCurrentAccessory(AccessoryType.Head);
			curHip = man.GetCurrentAccessory(AccessoryType.Hip);
			man.ClearTravelGifts();
		}
	}
}

//人の情報(セーブデータ)
[Serializable]
public struct FriendInfo {
	[NonSerialized]
	private AnimalData animalData;
	/// <summary>
	/// A who of 0 marks an empty slot: IsExist is false, the rank is Unknown, and Save5792 writes
	/// only this id.
	/// </summary>
	private uint who;

	private byte rank;
	private short impression;		//好感度
	
	//	メモ帳
	private ushort userMark;

	private byte hair;
	private byte hairCol;
	private byte beard;
	private uint costume;
	private uint glass;

	/// <summary>
	/// ToZero multiplies impression by this, then truncates toward zero, so 1 and -1 both become 0.
	/// </summary>
	private const float zeroImp = 0.9f;		//0への変換係数
	/// <summary>
	/// AddImpression clamps to this range.
	/// </summary>
	private const int maxImp = 30000;
	private const int minImp = -30000;

	private const int impVeryLike = 20000;
	private const int impVeryHate = -20000;

	//人間用のコンストラクタ
	public FriendInfo(AnimalData _aData) {
		who = _aData.AnimalId;
		rank = 1;	//FriendRank.Acquaintance
		impression = 0;
		animalData = _aData;
		userMark = 0;
		hair = hairCol = beard = 0;
		costume = 0;
		glass = 0;
		UpdateAppearanceTalkEnd();
	}

	public FriendInfo(uint _who) {
		who = _who;
		// Only an id of 0 starts at Unknown; this is the path None takes.
		if (_who != 0) {
			rank = 1;	//FriendRank.Acquaintance
		} else {
			rank = 0;	//FriendRank.Unknown
		}
		impression = 0;
		animalData = null;
		userMark = 0;
		hair = hairCol = beard = 0;
		costume = 0;
		glass = 0;
		UpdateAppearanceTalkEnd();
	}

	//セーブからの読み込み用のコンストラクタ
	public FriendInfo(FriendData fd) {
		// Copies the core fields and keeps only hair style, hair colour, beard, costume and
		// glasses from the snapshot. It does no live lookup.
		who = fd.Who;
		rank = (byte)fd.Rank;
		impression = (short)fd.Impression;
		animalData = null;
		userMark = fd.UserMark;
		if (fd.Appearance != null) {
			hair = (byte)fd.Appearance.HairStyle;	//.CurrentHair;
			hairCol = (byte)fd.Appearance.CustomHairColor;
			beard = (byte)fd.Appearance.CurrentBeard;
		} else {
			hair = hairCol = beard = 0;
		}

		costume = fd.Costume;
		glass = fd.Glass;
	}

	//読み込み用コンストラクタ case 5792〜
	public FriendInfo(bool load) {
		// who is read first, and the other fields follow only when it is nonzero. This matches the
		// order Save5792 writes.
		who = SaveManager.ReadUInt();
		animalData = null;
		if (who != 0) {
			rank = SaveManager.ReadByte();
			impression = SaveManager.ReadShort();
			userMark = SaveManager.ReadUShort();
			hair = SaveManager.ReadByte();
			hairCol = SaveManager.ReadByte();
			beard = SaveManager.ReadByte();
			costume = SaveManager.ReadUInt();
			glass = SaveManager.ReadUInt();
		} else {
			rank = 0;
			impression = 0;
			userMark = 0;
			hair = hairCol = beard = 0;
			costume = 0;
			glass = 0;
		}
	}

	//誰が存在するか？
	public bool IsExist { get { return who != 0; } }

	//指定可能最大値の None
	public static FriendInfo None {
		get {
			return new FriendInfo(0);		//ダミー値
		}
	}

	/// <summary>
	/// A null lookup is not cached, so it runs again on each access.
	/// </summary>
	public AnimalData Data {
		get {
			if (animalData == null) animalData = WorldData.FindAnimal(who);
			return animalData;
		}
	}

	public string MyLabel { get { return Rank.GetLabel(); } }

	//ソート用番号
	public int SortValue { get { return rank * 60000 + impression; } }

	public uint Who { get { return who; } }
	public FriendRank Rank { get { return (FriendRank)rank; } }
	private void setRank(FriendRank newRank) { rank = (byte)newRank; }
	public int Impression { get { return impression; } }

	//結婚できるか？
	public bool IsCanEngagement {
		get {
			// Data may be null for a missing person or an empty slot; GetHuman is read only when Data exists.
			var man = (Data != null) ? Data.GetHuman : null;
			if (man != null && man.IsLiving && (FriendRank)rank == FriendRank.OldLover) return true;
			return false;
		}
	}


	//全メモリ
	public ushort UserMark { get { return userMark; } }

	//マスクチェック
	private bool chkUserMark(masks on) {
		// Each helper works only on the bits of the given mask and leaves the sticky-note byte
		// unchanged.
		return (userMark & (ushort)on) != 0;
	}
	//マスク操作 ON
	private void setUserMark(masks on) {
		userMark = (ushort)(userMark | (ushort)on);
	}
	//マスク操作 OFF
	private void clrUserMark(masks off) {
		userMark = (ushort)(userMark & (ushort)~off);
	}


	//ふせん番号
	public int Fusen { get { return userMark & 0x00ff; } }
	/// <summary>
	/// The flags use bits 0x0200 through 0x8000. The low byte 0x00ff holds the Fusen number, so new
	/// flags must stay out of it.
	/// </summary>
	[Flags]
	private enum masks : ushort {
		MaskHello	= 0x8000,
		MaskTalk	= 0x4000,
		MaskPregnancyKnown	= 0x2000,
		MaskBornLeft5day	= 0x1000,
		MaskKitokuKnown	= 0x0800,
		Introduce	= 0x0400,
		GiftDaily	= 0x0200,
	}

	//今日話してるか
	public bool IsAlreadyTalk { get { return chkUserMark(masks.MaskTalk); } }


	//妊娠を知ってるか?をONにする
	public bool IsKnownPregnancy {
		get { return chkUserMark(masks.MaskPregnancyKnown); }
		// Setting false does nothing. ResetPregnancyReportFlag clears this flag together with the
		// five-day flag.
		set {
			if (value) setUserMark(masks.MaskPregnancyKnown);
		}
	}

	//5日后の出産を知ってるかをONにする
	public bool IsKnownBornLeft5 {
		get { return chkUserMark(masks.MaskBornLeft5day); }
		set {
			if (value) setUserMark(masks.MaskBornLeft5day);
		}
	}

	//妊娠出産関連？
	public void ResetPregnancyReportFlag() {
		clrUserMark(masks.MaskPregnancyKnown | masks.MaskBornLeft5day);
	}

	//帰国の理由を知ってるか?をONにする
	public bool IsKnownKitoku {
		get { return chkUserMark(masks.MaskKitokuKnown); }
		set {
			if (value) setUserMark(masks.MaskKitokuKnown);
		}
	}

	//紹介で出会ってるか
	public bool IsIntroduce {
		get { return chkUserMark(masks.Introduce); }
		set {
			// Unlike the other known-flags, this one can be turned off as well as on.
			if (value) {
				setUserMark(masks.Introduce);
			} else {
				clrUserMark(masks.Introduce);
			}
		}
	}

	/// <summary>
	/// These ranges rely on the numeric order of FriendRank. IsLover1_3 stops at KissLover, IsLover
	/// also takes OldLover, and both leave out Fiance and Husband.
	/// </summary>
	public bool IsLover1_3 { get { return rank >= (byte)FriendRank.FreshLover && rank <= (byte)FriendRank.KissLover; } }		//恋人1-3
	public bool IsLover { get { return rank >= (byte)FriendRank.FreshLover && rank < (byte)FriendRank.Fiance; } }
	public bool IsOldLover { get { return Rank == FriendRank.OldLover; } }
	public bool IsHusband { get { return Rank == FriendRank.Husband; } }
	public bool IsFiance { get { return Rank == FriendRank.Fiance; } }
	public bool IsBestFriend { get { return Rank == FriendRank.BestFriend; } }

	/// <summary>
	/// Counts BestFriend and every rank above it, so lovers, Fiance and Husband also pass.
	/// </summary>
	public bool IsOverLovers { get { return (int)rank >= (int)FriendRank.BestFriend; } }
	public bool IsRival { get { return Rank == FriendRank.Rival; } }
	public bool IsGoodFriend { get { return Rank == FriendRank.GoodFriend; } }
	public bool IsOverGoodFriend { 
		// A plain numeric comparison would also accept any bad rank that sits above the threshold,
		// so the bad ranks are screened out first.
		get { return !testOtherGroup && (int)rank >= (int)FriendRank.GoodFriend; }
	}
	public bool IsFriend { get { return Rank == FriendRank.Friends; } }
	public bool IsOverFriend { 
		get { return !testOtherGroup && (int)rank >= (int)FriendRank.Friends; }
	}
	public bool IsAcquaintance { get { return Rank == FriendRank.Acquaintance; } }
	public bool IsOverAcquaintance { get { return !testOtherGroup && (int)rank >= (int)FriendRank.Acquaintance; } }

	/// <summary>
	/// True for Unknown, DontLike, Disagreeable and Rival, the ranks that the IsOver checks never
	/// accept.
	/// </summary>
	private bool testOtherGroup {
		get {
			switch (Rank) {
			case FriendRank.Unknown:
			case FriendRank.DontLike:
			case FriendRank.Disagreeable:
			case FriendRank.Rival:
				return true;
			default:
				break;
			}
			return false;
		}
	}

	public bool IsVeryLike { get { return impression >= impVeryLike; } }
	public bool IsVeryHate { get { return impression <= impVeryHate; } }

	//新しい値を返す
	public int AddImpression(int add) {
		// The sum is clamped before it is narrowed to short, so 29500 plus 1000 is stored as
		// 30000. Every call also sets today's talk flag.
		int imp = (int)impression + add;

		//範囲選択(-3万~3万)
		if (imp < minImp) { imp = minImp; }
		if (imp > maxImp) { imp = maxImp; }

		impression = (short)imp;

		//今日の話一回
		setUserMark(masks.MaskTalk);
		return imp;
	}

	//新しい日付をセットしたら呼ぶ
	public void ClearTodayTalkMark() {
		clrUserMark(masks.MaskTalk);
	}

	//プレゼントをもらった
	public void SetGiftDaily() {
		setUserMark(masks.GiftDaily);
	}

	//結婚でリセットされる関連
	public bool IsGiftDaily { get { return chkUserMark(masks.GiftDaily); } }

	//カウンターリセット
	public void ToZero() {

		// This is the daily reset: impression decays to about 90 percent, and the hello, talk and
		// daily gift flags are cleared.
		impression = (short)((int)impression * zeroImp);

		ResetAutoHello();
		ClearTodayTalkMark();
		clrUserMark(masks.GiftDaily);

		//好感度がマイナスでなければ悪い関係を一段戻す
		if (impression >= 0) {
			// When impression is not negative, a bad rank moves one step milder: Rival to
			// Disagreeable, Disagreeable to DontLike, DontLike to Acquaintance.
			switch (Rank) {
			case FriendRank.DontLike:	setRank(FriendRank.Acquaintance);	break;
			case FriendRank.Disagreeable:	setRank(FriendRank.DontLike);		break;
			case FriendRank.Rival:		setRank(FriendRank.Disagreeable);	break;
			}
		}
	}

	//「私のお店にお越しくださり〜」をリセットする
	public void ResetAutoHello() {
		clrUserMark(masks.MaskHello);
	}

	//「私のお店にお越しくださり〜」
	public bool SayAutoHello() {
		// Returns true only once until ResetAutoHello clears the flag; ToZero does that each day.
		if (!chkUserMark(masks.MaskHello)) {
			setUserMark(masks.MaskHello);
			return true;
		}
		return false;
	}

	//付き合ってやめた場合はLove1に戻す
	public bool ClearLover() {
		// Any rank from FreshLover to OldLover drops to Acquaintance with impression 0. Other
		// ranks are left as they are.
		if (rank >= (byte)FriendRank.FreshLover && rank <= (byte)FriendRank.OldLover) {
			setRank(FriendRank.Acquaintance);
			impression = 0;
			return true;
		}
		return false;
	}

	//付き合っているに切り替え
	public void SetLover() {
		// Any rank up to OldLover, including the non-lover ranks and the lover ranks, becomes
		// FreshLover. Fiance and Husband are left as they are.
		if (rank <= (byte)FriendRank.OldLover) {
			setRank(FriendRank.FreshLover);
			impression = 0;
		}
	}

	//婚約破棄して恋人三に戻す
	public void CancelFiance() {
		if (rank == (byte)FriendRank.Fiance) {
			setRank(FriendRank.OldLover);
		}
	}

	//結婚を約束する
	public void SetFiance() {
		if (rank <= (byte)FriendRank.OldLover) {
			setRank(FriendRank.Fiance);
			impression = 0;
		}
	}

	//結婚する
	public void SetHusband() {
		// Unlike the other setters, this one has no guard on the current rank.
		setRank(FriendRank.Husband);
		impression = 0;
	}

	//恋人+Xから親友に
	public bool ChangeLoverToBestFriend() {
		if (rank >= (byte)FriendRank.FreshLover && rank <= (byte)FriendRank.OldLover) {
			setRank(FriendRank.BestFriend);
			return true;
		}
		return false;
	}

	//友達度変更(汎用)
	public bool ChangeFriendRank(FriendRank now, FriendRank next) {
		// Applies only when the current rank equals now and next differs from it, so a repeated
		// call does nothing and returns false.
		if (Rank == now && now != next) {
			setRank(next);
			impression = 0;
			return true;
		}
		return false;
	}

	//一つ手前の段階からの場合のみ変更を許可する
	public void StepupLove(FriendRank next) {
		FriendRank prev;
		// For example, KissLover is accepted only from HandLover. Any other target returns at
		// once.
		switch (next) {
		case FriendRank.HandLover:		prev = FriendRank.FreshLover;	break;
		case FriendRank.KissLover:		prev = FriendRank.HandLover;	break;
		case FriendRank.OldLover:		prev = FriendRank.KissLover;	break;
		default:	return;//ダメだよ
		}

		if (Rank == prev) {
			setRank(next);
			impression = 0;
		}
	}

	public void UpdateAppearanceTalkEnd() {
		// Records hair style, hair colour, beard, costume and glasses, then clears the person's
		// travel gifts and food, lunch and sweets pickups. If no human is found, nothing changes.
		var man = (Data != null) ? Data.GetHuman : null;
		if (man != null) {
			var app = man.Appearance;
			if (app != null) {
				hair = (byte)app.HairStyle;		//.CurrentHair;
				hairCol = (byte)app.CustomHairColor;
				beard = (byte)app.CurrentBeard;
			} else {
				hair = hairCol = beard = 0;
			}
			costume = man.CurrentCostumeItemId;
			glass = man.GetCurrentAccessory(AccessoryType.Glass);
			man.ClearTravelGifts();
			man.ClearPickupFoods();
			man.ClearPickupLunches();
			man.ClearPickupSweets();
		}
	}

	//対象者の髪型が変わったか？
	public bool IsChangeHairStyle {
		get {
			var csv = Data;
			// These checks compare the live person with the snapshot from the last
			// UpdateAppearanceTalkEnd.
			if (csv != null && csv.IsHuman && (int)csv.GetHuman.HairStyle != hair) return true;
			return false;
		}
	}

	//対象者の髪色が変わったか？
	public bool IsChangeHairColor {
		get {
			var hu = Data.GetHuman;
			if (Data.IsHuman && hu.CustomHairColor != hairCol ) {
				// A hair colour of 0 on an old person is not reported as a change.
				if (hu.CustomHairColor == 0 /* 染めてないて */ && hu.IsOld) { //年寄りならスルー
					return false;
				} else {
					return true;
				}
			}
			return false;
		}
	}

	//対象者の髭が変わったか？
	public bool IsChangeBeard {
		get {
			var man = Data.GetHuman;
			// Beard changes count only for adult males.
			if (man != null && man.IsMale && man.IsAdult && (int)Data.GetHuman.CurrentBeard != beard) return true;
			return false;
		}
	}

	//対象者の服装が変わったか？
	public bool IsChangeCostume {
		get {
			if (Data.CurrentCostumeItemId != costume) return true;
			return false;
		}
	}

	//対象者のメガネが変わったか？
	public bool IsChangeGlass {
		get {
			if (glass != Data.GetCurrentAccessory(AccessoryType.Glass)) return true;
			return false;
		}
	}

	//5792以降使用= Serializable外し
	public void Save5792() {
		// Must keep the read order of the FriendInfo(bool) constructor.
		SaveManager.Write(who);
		if (who != 0) {
			SaveManager.Write(rank);
			SaveManager.Write(impression);
			SaveManager.Write(userMark);
			SaveManager.Write(hair);
			SaveManager.Write(hairCol);
			SaveManager.Write(beard);
			SaveManager.Write(costume);
			SaveManager.Write(glass);
		}
	}
	//5792以降使用
	public static FriendInfo Load5792() {
		return new FriendInfo(true);
	}
}
