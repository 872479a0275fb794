/*
 * A serializable mail record. It holds an id, one optional attachment typed by ArticleType, read,
 * delete and no-reply flags, received and expiry dates, and raw text carrying sender, subject and
 * body on separate lines. The text is split lazily into dicDat on first access. dicDat and the
 * attachment objects are NonSerialized, so they are rebuilt on demand after deserialization.
 * Construction and the flag setters raise changed, which callers read and reset through IsChanged.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class MailData {

	private enum IndexKey {

		Sender = 0,
		Subject,
		Body,
	}

	private bool changed;

	private uint	msgId;

	//--------------------------------------
	// 添付アイテム
	//--------------------------------------

	private	uint		itemId;
	/// <summary>
	/// A quantity for items; for the Money type it is the gem amount.
	/// </summary>
	private	uint		itemCount;

	private ArticleType	attachType;

	[NonSerialized]
	private	ItemData item;

	[NonSerialized]
	private	WeaponData weapon;

	[NonSerialized]
	private SkillData skill;

	//--------------------------------------
	// フラグ
	//--------------------------------------
	private bool	readedFlag;		// 読んだフラグ
	private	bool	readonlyFlag;	// 返信不可か？
	private bool	deleteFlag;		// 削除フラグ

	//--------------------------------------
	// 日付
	//--------------------------------------

	private string	date;

	/// <summary>
	/// Stands in for a missing limit in LimitDate; IsEmptyLimit tests for it.
	/// </summary>
	private const string unlimitedDate = "2037-12-31 23:59:59";

	private string	limitDate;

	//--------------------------------------
	// テキスト
	//--------------------------------------
	
	private string		   strMailData;

	[NonSerialized]
	private Dictionary<IndexKey, string> dicDat;

	//--------------------------------------
	// 送受信
	//--------------------------------------
	
	private uint		   receiverId;

	/// <summary>
	/// 普通のメール
	/// </summary>
	public MailData( uint mId,
						string mStr,
						uint iId,
						uint iCnt,
						ArticleType kind,
						bool disableReply,
						string when,
						string end )
	{
		msgId = mId;
		
		// 添付
		itemId = iId;
		itemCount = iCnt;
		attachType = kind;
		
		// フラグ
		readedFlag = false;
		readonlyFlag = disableReply;
		
		// メッセージ
		strMailData = mStr;
		// Stays null until dicMsg first splits strMailData.
		dicDat = null;	// null:キャッシュされていない
		
		// 日付
		date = (string.IsNullOrEmpty(when)) ? "1967-01-11 06:35:00" : when ;
		limitDate = end;
		
		// システムからだったら強制的に返信不可
		if ( string.IsNullOrEmpty( Sender ) )
		{
			readonlyFlag = true;
			dicMsg[IndexKey.Sender] = SystemText.Notice.GetText();
		}
		
		changed = true;
		
		// 個別データじゃないのでプレイヤーIDにする
		receiverId = WorldData.MyAccountNumber;
	}

	/// <summary>
	/// データが更新されていたらtrue
	/// </summary>
	public bool	IsChanged
	{
		set { changed = value; }
		get { return changed; }
	}

	/// <summary>
	/// メールID
	/// </summary>
	public uint	MessageId
	{
		get { return msgId; }
	}

	/// <summary>
	/// 添付アイテム
	/// </summary>
	public bool IsGift
	{
		get { return IsItem || IsWeapon || IsSkill || IsGem; }
	}

	public uint	ItemId
	{
		// itemId is shared by all attachment kinds. Each Id getter returns it only for its own
		// type and 0 for every other type.
		get { return attachType == ArticleType.Item ? itemId : 0; }
	}

	public uint	WeaponId
	{
		get { return attachType == ArticleType.Weapon ? itemId : 0; }
	}

	public uint	SkillId
	{
		get { return attachType == ArticleType.Skill ? itemId : 0; }
	}

	public int	Gem
	{
		get { return attachType == ArticleType.Money ? (int)itemCount : 0; }
	}
	
	public bool	IsItem
	{
		// An item also needs a non-zero count, unlike weapons and skills.
		get { return ItemId != 0 && itemCount != 0; }
	}

	public bool	IsWeapon
	{
		get { return WeaponId != 0; }
	}

	public bool	IsSkill
	{
		get { return SkillId != 0; }
	}

	public bool IsGem
	{
		get { return Gem > 0; }
	}
	
	public ItemData	Item
	{
		get {
			if( IsItem){
				// The cached object is rebuilt from itemId and itemCount whenever its IsExist is
				// false, and reused otherwise.
				if( !item.IsExist)
					item = new ItemData( itemId, (int)itemCount);

				return item;
			}
			return ItemData.None;
		}
	}

	public WeaponData	Weapon
	{
		get {
			if( IsWeapon ){
				if( !weapon.IsExist)
					weapon = new WeaponData( WeaponId, 0, 0);

				return weapon;
			}
			return WeaponData.None;
		}
	}

	public SkillData Skill
	{
		get {
			if( IsSkill){
				if( !skill.IsExist)
					skill = new SkillData( SkillId, SkillSlot.None, 0);

				return skill;
			}
			return SkillData.None;
		}
	}

	/// <summary>
	/// 既読フラグ
	/// </summary>
	public bool	IsReaded
	{
		get {
			// An expired mail always reads as read, whatever readedFlag holds.
			if (!IsEnableLimit)return true;
			return readedFlag;
		}
	}

	public void	SetReaded()
	{
		// Only the first call marks the record changed; repeated calls leave changed untouched.
		if( !readedFlag ){

			readedFlag = true;
			changed = true;
		}

	}

	/// <summary>
	/// 削除フラグ
	/// </summary>
	public bool	IsDelete
	{
		get { return deleteFlag; }
	}
	
	public void	SetDelete()
	{
		if( !deleteFlag ){

			deleteFlag = true;
			changed = true;
		}
		
	}

	/// <summary>
	/// 返信不可か？
	/// </summary>
	public bool	IsDisableReply
	{
		get { return readonlyFlag; }
	}

	//--------------------- end of フラグ ---------------------

	/// <summary>
	/// 受付日時
	/// </summary>
	public string	Date
	{
		get { return date; }
	}

	/// <summary>
	/// 期限日時
	/// </summary>
	public string	LimitDate
	{
		get {
			// 未設定ならば無期限扱い（エラーにはしない）
			if( string.IsNullOrEmpty(limitDate))
				return unlimitedDate;
			
			return limitDate;
		}
	}

	/// <summary>
	/// 期限日時未設定（=無期限扱い）
	/// </summary>
	public bool IsEmptyLimit
	{
		get {
			// Also true when the stored limit literally equals the sentinel string.
			return (LimitDate.CompareTo(unlimitedDate) == 0)? true : false;
		}
	}

	/// <summary>
	/// 閲覧期限内であるか
	/// </summary>
	public bool	IsEnableLimit
	{
		get {
			if( string.IsNullOrEmpty(limitDate))	// 閲覧期限未設定（無期限扱い）
				return true;

			string now = GameSystem.Instance.NowDateString;
			// Dates are compared as strings, so both must share one sortable format. A limit equal
			// to now already counts as expired.
			if(limitDate.CompareTo(now) > 0)
				return true;

			return false;
		}
	}

	/// <summary>
	/// メールテキスト
	/// </summary>
	private Dictionary<IndexKey, string> dicMsg
	{
		get {
			if( dicDat == null && strMailData != null ){

				// Escaped \n sequences become real newlines before the split.
				string str = strMailData.Replace("\\n", "\n");
				string[] dat = str.Split( new char[]{'\n'} );

				dicDat = new Dictionary<IndexKey, string>();
				Array iKeys = Enum.GetValues( typeof( IndexKey ));

				// 分割数が定義数分から
				foreach( IndexKey key in iKeys ){

					// Keys beyond the available lines are left absent; for example "S\nT" fills
					// Sender and Subject but not Body.
					if( dat.Length <= (int)key){
						break;
					}
					dicDat[key] = dat[(int)key];
				}

				// 分割数が多い場合、Body に改行と合わせて追加
				if( iKeys.Length < dat.Length){

					// Extra lines are joined onto Body. For example, "S\nT\nB1\nB2" gives Body
					// "B1\nB2".
					for( int i = iKeys.Length; i < dat.Length; ++i){
						dicDat[IndexKey.Body] += "\n"+ dat[i];
					}
				}
			}
			return dicDat;
		}
	}

	/// <summary>
	/// 送信者
	/// </summary>
	public string	Sender
	{
		get { return dicMsg[IndexKey.Sender]; }
	}

	/// <summary>
	/// 件名
	/// </summary>
	public string	Subject
	{
		get { return dicMsg[IndexKey.Subject]; }
	}

	/// <summary>
	/// 本文
	/// </summary>
	public string	Body
	{
		get { return dicMsg[IndexKey.Body]; }
	}

	/// <summary>
	/// プレイヤーの受信箱のメールならtrue
	/// </summary>
	public bool IsMyMail
	{
		get { return (WorldData.MyAccountNumber == receiverId)? true : false;}
	}
}
