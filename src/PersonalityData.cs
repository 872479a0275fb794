/*
 * Holds a character's personality as three ranks (positive, diligence, gentle), each 0 to 3, plus
 * a byte of trait flags rolled from those ranks. Every constructor except the save-loading one
 * sets the ranks and then calls Reset, which draws the flags at random from rate tables indexed by
 * rank. The ranks drive a localized description, chairperson picks, vote tests, compatibility
 * scores and random shifts when toys are used. The state goes out either as a "p,d,g" text string,
 * which drops the flags so they are rerolled on load, or as four raw bytes through SaveManager,
 * which keeps them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PersonalityData
{
    public enum Rank : int{
		VeryLow,
		Low,
		High,
		VeryHigh,
	}

    /// <summary>
    /// Row is the chooser's gentle rank; columns are per-mille shares: [0] for the self/top-scorer
    /// pick, [1] for the beloved-friend pick, and the rest falls through to a random pick.
    /// </summary>
    [System.NonSerialized]
    protected static readonly int[][] leaderRate = new int[][] {
		new int[]{800,		100,		100,},
		new int[]{500,		200,		300,},
		new int[]{200,		500,		300,},
		new int[]{100,		800,		100,},
	};
    [System.NonSerialized]
    private static readonly int[] discussRate = new int[]{
		800, 650, 350, 200,
	};
    [System.NonSerialized]
    private static readonly int[] approvalRate = new int[]{
		800, 600, 400, 200,
	};
    /// <summary>
    /// Per-mille chance that isRandom succeeds for each rank, from VeryLow 100 up to VeryHigh 800.
    /// </summary>
    [System.NonSerialized]
    private static readonly int[] rate = new int[]{
		100, 250, 500, 800,
	};
    /// <summary>
    /// Maps a rank to its opposite so the opposing flag is rolled with the mirrored chance; e.g. a
    /// positive rank of VeryLow rolls Passive at 800.
    /// </summary>
    [System.NonSerialized]
    private static readonly Rank[] reverse = new Rank[]{
		Rank.VeryHigh, Rank.High, Rank.Low, Rank.VeryLow,
	};

    /// <summary>
    /// The trait ranks as bytes 0 to 3; they also index the rate tables, so values outside that
    /// range would go out of bounds.
    /// </summary>
    protected byte vp;
    protected byte vd;
    protected byte vg;
    /// <summary>
    /// Holds the personalFlags bits set by Reset; it is written to and read from the binary save
    /// but not to the text save.
    /// </summary>
    private byte vf;

    [System.FlagsAttribute]
    private enum personalFlags : int {
		None		=  0,
		Positive	=  1,
		Diligence	=  2,
		Gentle		=  4,
		Passive		=  8,
		Inactive	= 16,
		Cruel		= 32,
	}

    public PersonalityData( Rank positive, Rank diligence, Rank gentle )
	{
		vp = (byte)positive;
		vd = (byte)diligence;
		vg = (byte)gentle;
		Reset();
	}

    /// <summary>
    /// Copies only the three ranks; the flags are rolled again, so they may differ from the
    /// source's.
    /// </summary>
    public PersonalityData(PersonalityData copy)
    {
        vp = (byte)copy.positive;
        vd = (byte)copy.diligence;
        vg = (byte)copy.gentle;
        Reset();
    }

    /// <summary>
    /// Expects at least three comma-separated byte values such as "2,0,3"; any extra fields are
    /// ignored and the flags are rerolled.
    /// </summary>
    public PersonalityData(string strSave)
	{
		string[] dat = strSave.Split(new char[]{','});
		vp = byte.Parse(dat[0]);
		vd = byte.Parse(dat[1]);
		vg = byte.Parse(dat[2]);
		Reset();
	}
	/// <summary>
	/// Reads the four bytes in the same order Save5792 writes them and skips Reset, so the saved
	/// flags come back unchanged.
	/// </summary>
	protected PersonalityData()
	{
		vp = SaveManager.ReadByte(false);
		vd = SaveManager.ReadByte(false);
		vg = SaveManager.ReadByte(false);
		vf = SaveManager.ReadByte(false);
	}

    protected Rank positive {get{return (Rank)vp;}}
	protected Rank diligence {get{return (Rank)vd;}}
	protected Rank gentle {get{return (Rank)vg;}}
	private personalFlags flags {get{return (personalFlags)vf;}}

    /// <summary>
    /// Clears the given bits in vf and leaves the others as they are.
    /// </summary>
    private void cancelFlags(personalFlags off)
	{
		vf &= (byte)~off;
	}

    public int PositiveValue {get{return (int)vp;}}
    public bool IsPositive {get{return 0 != (flags & personalFlags.Positive);}}
    public bool IsPositive3 {get{return 3 == vp;}}
    public bool IsPositive2 {get{return 2 == vp;}}
    public bool IsPositive1 {get{return 1 == vp;}}
    public bool IsPositive0 {get{return 0 == vp;}}

    public int DiligenceValue {get{return (int)vd;}}
    public bool IsDiligence {get{return 0 != (flags & personalFlags.Diligence);}}
    public bool IsDiligent3 {get{return 3 == vd;}}
    public bool IsDiligent2 {get{return 2 == vd;}}
    public bool IsDiligent1 {get{return 1 == vd;}}
    public bool IsDiligent0 {get{return 0 == vd;}}

    public int GentleValue {get{return (int)vg;}}
    public bool IsGentle {get{return 0 != (flags & personalFlags.Gentle);}}
    public bool IsPassive {get{return 0 != (flags & personalFlags.Passive);}}
    public bool IsInactive {get{return 0 != (flags & personalFlags.Inactive);}}
    public bool IsCruel {get{return 0 != (flags & personalFlags.Cruel);}}

	/// <summary>
	/// Works out to 28 - (positive*2 + gentle)*2, so it runs from 28 when both are VeryLow down to
	/// 10 when both are VeryHigh (28 - 9*2).
	/// </summary>
	public int GetRetireRateDungeon { get {
			int posi = (int)this.positive;
			int reti = (int)gentle;
			return 100-(((posi)*2+reti)*2+100-28);
		} }

    public static PersonalityData CreateRandom()
    {
		Array values = Enum.GetValues(typeof(Rank));
		Rank positive = (Rank)values.GetValue(UnityEngine.Random.Range(0,values.Length));
		Rank diligence = (Rank)values.GetValue(UnityEngine.Random.Range(0,values.Length));
		Rank gentle = (Rank)values.GetValue(UnityEngine.Random.Range(0,values.Length));
		return new PersonalityData(positive, diligence, gentle);
    }

    public string ToSaveString()
	{
		return string.Format( "{0:D},{1:D},{2:D}", vp, vd, vg );
	}

    /// <summary>
    /// Each trait rolls its own flag with the chance for its rank and its opposite flag with the
    /// chance for the reversed rank, so both may come up together.
    /// </summary>
    public void Reset()
	{
		personalFlags flg = personalFlags.None;
		if( isRandom( positive ) ){
			flg |= personalFlags.Positive;
		}
		if( isRandom( diligence ) ){
			flg |= personalFlags.Diligence;
		}
		if( isRandom( gentle ) ){
			flg |= personalFlags.Gentle;
		}
		if( isRandom( reverse[(int)positive] ) ){
			flg |= personalFlags.Passive;
		}
		if( isRandom( reverse[(int)diligence] ) ){
			flg |= personalFlags.Inactive;
		}
		if( isRandom( reverse[(int)gentle] ) ){
			flg |= personalFlags.Cruel;
		}
		vf = (byte)flg;

		// Once both flags of a pair are set, only one may stay, which conflictMeasures decides
		// from the rank.
		conflictMeasures( personalFlags.Positive, personalFlags.Passive, positive );
		conflictMeasures( personalFlags.Diligence, personalFlags.Inactive, diligence );
		conflictMeasures( personalFlags.Gentle, personalFlags.Cruel, gentle );
	}
	/// <summary>
	/// When both bits are set, a rank of High or above keeps bit1 and drops bit2; a lower rank
	/// keeps bit2. E.g. diligence Low with both Diligence and Inactive set keeps Inactive.
	/// </summary>
	private void conflictMeasures( personalFlags bit1, personalFlags bit2, Rank org )
	{
		personalFlags flg = bit1|bit2;
		if( ( flags & flg ) == flg ){
			if( Rank.High <= org ){
				cancelFlags( bit2 );
			}else{
				cancelFlags( bit1 );
			}
		}
	}
	/// <summary>
	/// True when a draw from RangeRandom(0,1000) falls below rate[r], so about 800 in 1000 for
	/// VeryHigh and 100 in 1000 for VeryLow.
	/// </summary>
	private bool isRandom( Rank r )
	{
		return UnityUtility.RangeRandom( 0, 1000 ) < rate[(int)r];
	}
	
	#region ToString
	[NonSerialized]
	private static string[] strPersonality;
	/// <summary>
	/// Builds the 64-entry text table on first use and shares it across all instances.
	/// </summary>
	public string ToString{
		get{
			if( null == strPersonality ){
				strPersonality = new string[64];
				// +0
				strPersonality[ 0] = SystemTextExt.GetText( SystemText.Personality_0_0_0 );
				strPersonality[ 1] = SystemTextExt.GetText( SystemText.Personality_0_0_1 );
				strPersonality[ 2] = SystemTextExt.GetText( SystemText.Personality_0_0_2 );
				strPersonality[ 3] = SystemTextExt.GetText( SystemText.Personality_0_0_3 );
				// +4
				strPersonality[ 4] = SystemTextExt.GetText( SystemText.Personality_0_1_0 );
				strPersonality[ 5] = SystemTextExt.GetText( SystemText.Personality_0_1_1 );
				strPersonality[ 6] = SystemTextExt.GetText( SystemText.Personality_0_1_2 );
				strPersonality[ 7] = SystemTextExt.GetText( SystemText.Personality_0_1_3 );
				// +8
				strPersonality[ 8] = SystemTextExt.GetText( SystemText.Personality_0_2_0 );
				strPersonality[ 9] = SystemTextExt.GetText( SystemText.Personality_0_2_1 );
				strPersonality[10] = SystemTextExt.GetText( SystemText.Personality_0_2_2 );
				strPersonality[11] = SystemTextExt.GetText( SystemText.Personality_0_2_3 );
				// +12
				strPersonality[12] = SystemTextExt.GetText( SystemText.Personality_0_3_0 );
				strPersonality[13] = SystemTextExt.GetText( SystemText.Personality_0_3_1 );
				strPersonality[14] = SystemTextExt.GetText( SystemText.Personality_0_3_2 );
				strPersonality[15] = SystemTextExt.GetText( SystemText.Personality_0_3_3 );
				// +16
				strPersonality[16] = SystemTextExt.GetText( SystemText.Personality_1_0_0 );
				strPersonality[17] = SystemTextExt.GetText( SystemText.Personality_1_0_1 );
				strPersonality[18] = SystemTextExt.GetText( SystemText.Personality_1_0_2 );
				strPersonality[19] = SystemTextExt.GetText( SystemText.Personality_1_0_3 );
				// +20
				strPersonality[20] = SystemTextExt.GetText( SystemText.Personality_1_1_0 );
				strPersonality[21] = SystemTextExt.GetText( SystemText.Personality_1_1_1 );
				strPersonality[22] = SystemTextExt.GetText( SystemText.Personality_1_1_2 );
				strPersonality[23] = SystemTextExt.GetText( SystemText.Personality_1_1_3 );
				// +24
				strPersonality[24] = SystemTextExt.GetText( SystemText.Personality_1_2_0 );
				strPersonality[25] = SystemTextExt.GetText( SystemText.Personality_1_2_1 );
				strPersonality[26] = SystemTextExt.GetText( SystemText.Personality_1_2_2 );
				strPersonality[27] = SystemTextExt.GetText( SystemText.Personality_1_2_3 );
				// +28
				strPersonality[28] = SystemTextExt.GetText( SystemText.Personality_1_3_0 );
				strPersonality[29] = SystemTextExt.GetText( SystemText.Personality_1_3_1 );
				strPersonality[30] = SystemTextExt.GetText( SystemText.Personality_1_3_2 );
				strPersonality[31] = SystemTextExt.GetText( SystemText.Personality_1_3_3 );
				// +32
				strPersonality[32] = SystemTextExt.GetText( SystemText.Personality_2_0_0 );
				strPersonality[33] = SystemTextExt.GetText( SystemText.Personality_2_0_1 );
				strPersonality[34] = SystemTextExt.GetText( SystemText.Personality_2_0_2 );
				strPersonality[35] = SystemTextExt.GetText( SystemText.Personality_2_0_3 );
				// +36
				strPersonality[36] = SystemTextExt.GetText( SystemText.Personality_2_1_0 );
				strPersonality[37] = SystemTextExt.GetText( SystemText.Personality_2_1_1 );
				strPersonality[38] = SystemTextExt.GetText( SystemText.Personality_2_1_2 );
				strPersonality[39] = SystemTextExt.GetText( SystemText.Personality_2_1_3 );
				// +40
				strPersonality[40] = SystemTextExt.GetText( SystemText.Personality_2_2_0 );
				strPersonality[41] = SystemTextExt.GetText( SystemText.Personality_2_2_1 );
				strPersonality[42] = SystemTextExt.GetText( SystemText.Personality_2_2_2 );
				strPersonality[43] = SystemTextExt.GetText( SystemText.Personality_2_2_3 );
				// +44
				strPersonality[44] = SystemTextExt.GetText( SystemText.Personality_2_3_0 );
				strPersonality[45] = SystemTextExt.GetText( SystemText.Personality_2_3_1 );
				strPersonality[46] = SystemTextExt.GetText( SystemText.Personality_2_3_2 );
				strPersonality[47] = SystemTextExt.GetText( SystemText.Personality_2_3_3 );
				// +48
				strPersonality[48] = SystemTextExt.GetText( SystemText.Personality_3_0_0 );
				strPersonality[49] = SystemTextExt.GetText( SystemText.Personality_3_0_1 );
				strPersonality[50] = SystemTextExt.GetText( SystemText.Personality_3_0_2 );
				strPersonality[51] = SystemTextExt.GetText( SystemText.Personality_3_0_3 );
				// +52
				strPersonality[52] = SystemTextExt.GetText( SystemText.Personality_3_1_0 );
				strPersonality[53] = SystemTextExt.GetText( SystemText.Personality_3_1_1 );
				strPersonality[54] = SystemTextExt.GetText( SystemText.Personality_3_1_2 );
				strPersonality[55] = SystemTextExt.GetText( SystemText.Personality_3_1_3 );
				// +56
				strPersonality[56] = SystemTextExt.GetText( SystemText.Personality_3_2_0 );
				strPersonality[57] = SystemTextExt.GetText( SystemText.Personality_3_2_1 );
				strPersonality[58] = SystemTextExt.GetText( SystemText.Personality_3_2_2 );
				strPersonality[59] = SystemTextExt.GetText( SystemText.Personality_3_2_3 );
				// +60
				strPersonality[60] = SystemTextExt.GetText( SystemText.Personality_3_3_0 );
				strPersonality[61] = SystemTextExt.GetText( SystemText.Personality_3_3_1 );
				strPersonality[62] = SystemTextExt.GetText( SystemText.Personality_3_3_2 );
				strPersonality[63] = SystemTextExt.GetText( SystemText.Personality_3_3_3 );
			}
			if( null != strPersonality ){
				int pos = (int)positive;
				int dil = (int)diligence;
				int gnt = (int)gentle;

				int len = EnumUtility.Length<Rank>();
				// Gentle picks the block of 16, diligence the group of 4 and positive the entry,
				// matching the Personality_g_d_p names; e.g. gentle 2, diligence 1, positive 3
				// gives (2*4+1)*4+3 = 39. The table layout assumes len is 4.
				int idx = (gnt*len+dil)*len+pos;
				if( 0 <= idx && idx < strPersonality.Length ){
					return strPersonality[idx];
				}
			}
			return "unknown";
		}
	}
	#endregion
    
    #region Leader Pickup
    /// <summary>
    /// Returns an index into candidate, or -1 when me or candidate is null or candidate is empty;
    /// one per-mille draw against the chooser's leaderRate row picks the strategy.
    /// </summary>
    public static int PickupChairpersonCandidate( HumanData me, List<HumanData> candidate )
	{
		if( null != me && null != candidate ){
			int[] ldr = leaderRate[me.Personality.GentleValue];
			int rnd = UnityUtility.RangeRandom(0,1000);
			int idx;

			// 自分を含めたランキング
			if( rnd < ldr[0] ){
				if( 0 <= (idx = candidate.FindIndex(
						(HumanData m) => { return m.ManId == me.ManId; } ))){
					return idx;
				}

				// リーダー資格者
				List<HumanData> tmp = new List<HumanData>(candidate);
				// Sorts a copy in descending order of TotalValue3S so candidate keeps its order
				// for the returned index.
				tmp.Sort( (HumanData x, HumanData y) => {
						return y.TotalValue3S - x.TotalValue3S;
					} );

				// いちばんスゴイやつはどれだけいる？
				for( idx=tmp.Count-1; 0<idx; idx-- ){
					if( tmp[0].TotalValue3S > tmp[idx].TotalValue3S ){
						tmp.RemoveAt( idx );
					}
				}

				// 一番スゴイやつが複数だった
				if( 1 < tmp.Count ){
					// Breaks the tie by sorting on BirthDay.Value in descending order, so the
					// entry with the highest value comes first.
					tmp.Sort( (HumanData x, HumanData y) => {
							return y.BirthDay.Value - x.BirthDay.Value;
						} );
				}

				if( 0 < tmp.Count ){
					if( 0 <= (idx = candidate.FindIndex(
							(HumanData k) => { return k.ManId == tmp[0].ManId; } ))){
						return idx;
					}
				}

			// 自分の最もベタ惚れしてる子ランキング
			}else if( rnd < ldr[0] + ldr[1] ){
				// Second strategy: the first friend in list order who exists and is among the
				// candidates is picked.
				if( null != me.ListFriends){
					for( int i=0; i<me.ListFriendsCount; i++ ){
						if( me.ListFriends[i].IsExist ){
							// The loop stops at the first existing friend whose rank is below
							// FreshLover, and skips friends that do not exist.
							if( me.ListFriends[i].Rank < FriendRank.FreshLover ){
								break;
							}
							if( 0 <= (idx = candidate.FindIndex(
									(HumanData m) => { return m.ManId == me.ListFriends[i].Who; } ))){
								return idx;
							}
						}
					}
				}
			}

			// リーダー資格なければランダムに選出する
			if( 0 < candidate.Count ){
				List<HumanData> cand = new List<HumanData>( candidate );
				if( 0 < cand.Count ){
					rnd = UnityUtility.RangeRandom(0,cand.Count);
					if( 0 <= (idx = candidate.FindIndex(
							(HumanData m) => { return m.ManId == cand[rnd].ManId; } ))){
						return idx;
					}
				}
			}
		}

		return -1;
	}
	#endregion
    
    #region 投票したオンナに関する性格
	/// <summary>
	/// True when the draw is at or above discussRate for the positive rank, so about 200 in 1000 at
	/// VeryLow and 800 in 1000 at VeryHigh.
	/// </summary>
	public bool TestChangeDiscussion {get{
		return UnityUtility.RangeRandom(0,1000) < discussRate[(int)this.positive] ? false : true;
	}}
	
	/// <summary>
	/// Same pattern with approvalRate: true when the draw is at or above the rate for the positive
	/// rank.
	/// </summary>
	public bool TestApprovalOrDisapproval {get{
		return UnityUtility.RangeRandom(0,1000) < approvalRate[(int)this.positive] ? false : true;
	}}
	#endregion

    #region 相性計算
	/// <summary>
	/// Positive and gentle add their rank gaps while diligence adds 3 minus its gap, times 9,
	/// giving 0 to 81. Identical personalities score (0+3+0)*9 = 27.
	/// </summary>
	public int CalcCharm( PersonalityData you )
	{
		int calcP = Mathf.Abs( (int)you.positive - (int)this.positive );
		int calcD = Mathf.Abs( (int)you.diligence - (int)this.diligence );
		int calcG = Mathf.Abs( (int)you.gentle - (int)this.gentle );
		return ( calcP + (3-calcD) + calcG ) * 9;
	}
	#endregion

    #region 道具で性格が変化する
	/// <summary>
	/// A per-mille chance of 20 that a toy changes the personality.
	/// </summary>
	bool sideEffectByToy	{get{return UnityUtility.RangeRandom(0,1000) < 20 ? true : false;}}
	/// <summary>
	/// When the side effect fires, positive goes up and diligence goes down, each kept within 0 to
	/// 3.
	/// </summary>
	public void UseToyA(){
		if( sideEffectByToy ){
			if( (int)this.positive < 3 ){
				vp++;
			}
			if( 0 < (int)diligence ){
				vd--;
			}
		}
	}
	/// <summary>
	/// When the side effect fires, diligence goes up and gentle goes down, within 0 to 3.
	/// </summary>
	public void UseToyB(){
		if( sideEffectByToy ){
			if( (int)this.diligence < 3 ){
				vd++;
			}
			if( 0 < (int)this.gentle ){
				vg--;
			}
		}
	}
	/// <summary>
	/// When the side effect fires, gentle goes up and positive goes down, within 0 to 3.
	/// </summary>
	public void UseToyC(){
		if( sideEffectByToy ){
			if( (int)this.gentle < 3 ){
				vg++;
			}
			if( 0 < (int)this.positive ){
				vp--;
			}
		}
	}
	public void UseToyD(){
	}
	/// <summary>
	/// Stops at 0. The flags are not rerolled, so they keep the values they had before the change.
	/// </summary>
	public void DecGentle(){
		if( 0 != (int)this.gentle ){
			vg--;
		}
	}
	#endregion
    
    #region 性格のコピー
	/// <summary>
	/// Returns true only when the ranks differed and were copied; the flags are then rerolled by
	/// Reset. Returns false for null or equal ranks.
	/// </summary>
	public bool Copy( PersonalityData copy )
	{
		if( null != copy ){
			if( !this.IsEqual( copy ) ){
				vp = (byte)copy.positive;
				vd = (byte)copy.diligence;
				vg = (byte)copy.gentle;
				Reset();
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Compares the three ranks only; the flags are not part of equality.
	/// </summary>
	public bool IsEqual( PersonalityData pd )
	{
		if( this.positive == pd.positive &&
			this.diligence == pd.diligence &&
			this.gentle == pd.gentle ){
			return true;
		}
		return false;
	}
	#endregion
    
    #region Save/Load
	/// <summary>
	/// Writes four bytes in the order vp, vd, vg, vf; the parameterless constructor reads them back
	/// in that order, so Load5792 must be called at the same point in the stream.
	/// </summary>
	public void Save5792()
	{
		SaveManager.Write( (byte)vp );
		SaveManager.Write( (byte)vd );
		SaveManager.Write( (byte)vg );
		SaveManager.Write( (byte)vf );
	}
	public static PersonalityData Load5792()
	{
		return new PersonalityData();
	}
	#endregion
}
