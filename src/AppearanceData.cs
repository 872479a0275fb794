/*
 * Holds a character's face and hair appearance as byte indices: original and current hair colour,
 * skin colour, eyes, eyebrows, mouth, hairstyle and beard. An instance can be built from explicit
 * values, inherited from two parents, copied, parsed from a JSON string whose missing keys are
 * filled randomly, or read from the save stream. Property setters pass values through
 * UnityUtility.Range with fixed bounds before storing them. Static helpers turn style and colour
 * values into display text and model or texture names. The hair-colour atlas table is read once
 * and cached in a static list. Save5792 and the protected load constructor share one field order,
 * and ToJsonString and the JSON constructor share one key set.
 */
using System;
using System.Collections.Generic;

using MiniJSON;

[Serializable]
public class AppearanceData
{
    public enum SkinColors
    {
        Caucasian = 0,
        Asia,
        Latin,
        Brown,
    }

    public enum HairType
    {
        HairStyle01 = 0,
        HairStyle02,
        HairStyle03,
        HairStyle04,
        HairStyle05,
        HairStyle06,
        HairStyle07,
        HairStyle08,
        HairStyle09,
        HairStyle10,
        HairStyle11,
        HairStyle12,
        HairStyle13,
        HairStyle14,
        HairStyle15,
        HairStyle16
    }

    /// <summary>
    /// Bound used for random hairstyle picks in the constructors and CreateRandom. The HairStyle
    /// setter's upper bound is this value plus one.
    /// </summary>
    public const int CountHairStyle = 8;
    public const int CountCustomHairStyle = 10;
    /// <summary>
    /// Width of one inherited group of face parts. rndParentInheritedParts takes a part index
    /// divided by 5 as the inherited type, and redraws the variant within that group.
    /// </summary>
    public const int CountParts = 5;

    public enum BeardType
    {
        None = 0,   // 無し
        Mustache,   // 口ひげ
        Chin,       // アゴひげ
        Full,       // フル
    }

    /// <summary>
    /// These nine indices are the ones with display text and are counted by CountOriginalHairColor.
    /// CountCustomHairColor bounds the wider range a current hair colour may take.
    /// </summary>
    public const int HairColorWhite = 0;   // 白
    public const int HairColorBrown = 1;   // 茶色
    public const int HairColorBlack = 2;   // 黒
    public const int HairColorRed = 3;     // 赤
    public const int HairColorGold = 4;    // 金
    public const int HairColorAsh = 5;     // 灰
    public const int HairColorOrange = 6;  // 橙
    public const int HairColorBlue = 7;    // 青
    public const int HairColorGreen = 8;   // 緑
   
    public const int CountOriginalHairColor = 9;

    public const int CountCustomHairColor = 24;
    public const int CountInheritedParts = 6;

    /// <summary>
    /// Computed from the enum's value count, so adding a skin colour or beard type widens the
    /// random and bounding ranges that use these values.
    /// </summary>
    [NonSerialized] public static readonly int CountSkinColor = EnumUtility.Length<SkinColors>();

    [NonSerialized] public static readonly int CountBeard = EnumUtility.Length<BeardType>();

    //===================================================================
    //
    // スタティックメンバ変数
    //
    //===================================================================
    [NonSerialized]
    static List<HairColorData> hairColorDatas;
    
    // テーブルマジックナンバー
    public const int CountEyes = 30;
    /// <summary>
    /// Eyes, eyebrows and mouth each have 30 indices, 0 to 29. That is six groups of CountParts,
    /// matching CountInheritedParts.
    /// </summary>
    public const int CountEyeBrow = 30;
    public const int CountMouth = 30;

    //===================================================================
    //
    // Privateメンバ変数
    //
    //===================================================================
    // 原基となった髪色
    private byte orgHairCol;

    // 肌色
    private byte skinCol;

    // 目
    private byte eyes;

    // 眉
    private byte eyeBrow;

    // 口
    private byte mouth;

	// 髪型
	private byte hair;
	
    // 現在の髪色
    private byte hairCol;

    // 髭
    private byte beard;

    //===================================================================
    //
    // パブリックメソッド
    //
    //===================================================================
    // コンストラクタ
    public AppearanceData(byte hairCol, byte skinCol, byte eyes, byte eyeBrow, byte mouth, byte hair)
    {
        // 原基の髪色
        this.orgHairCol = hairCol;

		// 肌
		this.skinCol = skinCol;
		
        // 目
        this.eyes = eyes;
    
        // 眉
        this.eyeBrow = eyeBrow;
        
		// 口
		this.mouth = mouth;
		
        // 現在の髪色
        this.hairCol = this.orgHairCol;

		// 髪型
		this.hair = hair;

        // 髭
        this.beard = 0;
    }

    /// <summary>
    /// Original hair colour comes whole from one parent, and skin colour is drawn between the
    /// parents' values. Eyes, eyebrow and mouth keep one parent's group and redraw the variant.
    /// Hairstyle is random and the beard starts as none. Assigning through the properties applies
    /// their bounds.
    /// </summary>
    public AppearanceData(HumanData mama, HumanData papa)
    {
        OriginalHairColor = rndParentInt(mama.OriginalHairColor, papa.OriginalHairColor, CountOriginalHairColor);
		SkinColor = rndParentSkin(mama.SkinColor, papa.SkinColor);
        Eyes = rndParentInheritedParts(mama.Eyes, papa.Eyes, CountEyes);
        EyeBrow = rndParentInheritedParts(mama.Eyebrow, papa.Eyebrow, CountEyeBrow);
        Mouth = rndParentInheritedParts(mama.Mouth, papa.Mouth, CountMouth);

		HairStyle = (AppearanceData.HairType)UnityUtility.RangeRandom(0, CountHairStyle);		
        // Runs after OriginalHairColor, whose setter already copied the colour. This assignment
        // also passes it through CustomHairColor's bounds.
        CustomHairColor = OriginalHairColor;
        CurrentBeard = 0;
    }

    // コピーコンストラクタ
    public AppearanceData(AppearanceData copy)
    {
        // Copies all eight fields directly, bypassing the property bounds.
        this.orgHairCol = copy.orgHairCol;
		this.skinCol = copy.skinCol;
        this.eyes = copy.eyes;
        this.eyeBrow = copy.eyeBrow;
        this.mouth = copy.mouth;
        this.hairCol = copy.hairCol;
		this.hair = copy.hair;
        this.beard = copy.beard;
    }

    // JSON文字列コンストラクタ
    public AppearanceData(string str)
    {
        // A null or empty string, or JSON that is not an object, skips to the fully random
        // defaults below.
        if (!string.IsNullOrEmpty(str)) {
            var json = Json.Deserialize(str) as Dictionary<string, object>;
            if (json != null) {
                if (json.ContainsKey("orgHairCol")) {
                    // Values are expected as strings, as ToJsonString writes them. byte.Parse
                    // accepts only 0 to 255.
                    orgHairCol = byte.Parse((string)json["orgHairCol"]);
                }
                else {
                    // A missing key gets a random value in the same range the fallback below uses,
                    // with original hair colour starting at 1.
                    orgHairCol = (byte)UnityUtility.RangeRandom(1, CountOriginalHairColor);
                }

                if (json.ContainsKey("skinCol")) {
                    skinCol = byte.Parse((string)json["skinCol"]);
                }
                else {
                    skinCol = (byte)UnityUtility.RangeRandom(0, CountSkinColor);
                }

                if (json.ContainsKey("eyes")) {
                    eyes = byte.Parse((string)json["eyes"]);
                }
                else {
                    eyes = (byte)UnityUtility.RangeRandom(0, CountEyes);
                }

                if (json.ContainsKey("eyeBrow")) {
                    eyeBrow = byte.Parse((string)json["eyeBrow"]);
                }
                else {
                    eyeBrow = (byte)UnityUtility.RangeRandom(0, CountEyeBrow);
                }

                if (json.ContainsKey("mouth")) {
                    mouth = byte.Parse((string)json["mouth"]);
                }
                else {
                    mouth = (byte)UnityUtility.RangeRandom(0, CountMouth);
                }

                if (json.ContainsKey("hairCol")) {
                    hairCol = byte.Parse((string)json["hairCol"]);
                }
                else {
                    // Defaulting to the original colour keeps IsCustomHairColor false when the key
                    // is absent.
                    hairCol = orgHairCol;
                }

                if (json.ContainsKey("hair")) {
                    hair = byte.Parse((string)json["hair"]);
                }
                else {
                    hair = (byte)UnityUtility.RangeRandom(0, CountHairStyle);
                }

                if (json.ContainsKey("beard")) {
                    beard = byte.Parse((string)json["beard"]);
                }
                else {
                    beard = 0;
                }

                // Returning here stops the random fallback below from overwriting the parsed
                // values.
                return;
            }
        }

        orgHairCol = (byte)UnityUtility.RangeRandom(1, CountOriginalHairColor);
        skinCol = (byte)UnityUtility.RangeRandom(0, CountSkinColor);
        eyes = (byte)UnityUtility.RangeRandom(0, CountEyes);
        eyeBrow = (byte)UnityUtility.RangeRandom(0, CountEyeBrow);
        mouth = (byte)UnityUtility.RangeRandom(0, CountMouth);
        hairCol = orgHairCol;
        hair = (byte)UnityUtility.RangeRandom(0, CountHairStyle);
        beard = 0;
    }

    // ロードコンストラクタ
    protected AppearanceData()
    {
        // Field order must match Save5792 exactly. Hair is read before hairCol, unlike the order
        // of the first constructor's parameters.
        orgHairCol = SaveManager.ReadByte();
        skinCol = SaveManager.ReadByte();
        eyes = SaveManager.ReadByte();
        eyeBrow = SaveManager.ReadByte();
        mouth = SaveManager.ReadByte();
        hair = SaveManager.ReadByte();
        hairCol = SaveManager.ReadByte();
        beard = SaveManager.ReadByte();
    }


    //===================================================================
    //
    // パブリックメソッド
    //
    //===================================================================

    // Textのパラメータへ変換

	// 髪色
	public static string GetHairColorText(int hairColor)
	{
		// Only the nine original colour indices have text. Any other value, including custom
		// colours from 9 upward, returns null.
		switch (hairColor) {
        case HairColorWhite:
            return SystemTextExt.GetText(SystemText.HairColorWhite);
        case HairColorBrown:
            return SystemTextExt.GetText(SystemText.HairColorBrown);
        case HairColorBlack:
            return SystemTextExt.GetText(SystemText.HairColorBlack);
        case HairColorRed:
            return SystemTextExt.GetText(SystemText.HairColorRed);
        case HairColorGold:
            return SystemTextExt.GetText(SystemText.HairColorGold);
        case HairColorAsh:
            return SystemTextExt.GetText(SystemText.HairColorAsh);
        case HairColorOrange:
            return SystemTextExt.GetText(SystemText.HairColorOrange);
        case HairColorBlue:
            return SystemTextExt.GetText(SystemText.HairColorBlue);
        case HairColorGreen:
            return SystemTextExt.GetText(SystemText.HairColorGreen);
		}

        return null;
	}

	// 肌色
	public static string GetSkinColorText(SkinColors skinColor)
	{
		// The display number is one-based, so Caucasian (0) shows as "1".
		return (((int)skinColor) + 1).ToString();
	}

	// 原基となる髪色
    public int OriginalHairColor
    {
        get { return orgHairCol; }
        // Setting the original colour also overwrites the current colour, discarding any custom
        // one. The bounds passed are HairColorBrown (1) and 8.
        set { orgHairCol = (byte)UnityUtility.Range(HairColorBrown, CountOriginalHairColor - 1, value); hairCol = orgHairCol; }
    }

	// 肌色
	public SkinColors SkinColor
	{
		get { return (SkinColors)skinCol; }
		set { skinCol = (byte)UnityUtility.Range(0, CountSkinColor - 1, (int)value); }
    }

    // 目
    public int Eyes
    {
        get { return eyes; }
        set { eyes = (byte)UnityUtility.Range(0, CountEyes - 1, value); }
    }

    // 眉
    public int EyeBrow
    {
        get { return eyeBrow; }
        set { eyeBrow = (byte)UnityUtility.Range(0, CountEyeBrow - 1, value); }
    }

    // 口
    public int Mouth
    {
        get { return mouth; }
        set { mouth = (byte)UnityUtility.Range(0, CountMouth - 1, value); }
    }

    // 冒険者ギルド用の調整
    public void SetupTavern()
    {
        // Writes the fields directly, storing 30, one past the 0 to 29 range the Eyes, EyeBrow and
        // Mouth setters are bounded to.
        eyeBrow = eyes = mouth = CountEyeBrow;
    }

    // 図書館用の調整
    public void SetupLibrary()
    {
        // Stores 31 in all three fields, likewise outside the setters' bounds.
        eyeBrow = eyes = mouth = CountEyeBrow + 1;
    }

	// 髪型のText名
	public static string GetHairStyleText(HairType hairType)
	{
		// One-based like the skin text, so HairStyle01 (0) becomes "1".
		return (((int)hairType)+1).ToString();
    }

	// 髪型モデル名
	public static string GetHairModelName(uint cosId, HairType hairType)
	{
        // The hair model depends on the costume as well as the style. An unknown costume id gives
        // null.
        MasterCostume mc = Master.GetCostumeRecord(cosId);
        if (mc != null) {
            return mc.GetHairModelName(hairType);
        }
        
        return null;
    }

	// 髪色アトラス用のパラメータ
	public static HairColorData GetHairColorData(int hairColor)
	{
        // Loaded on first use, building CountCustomHairColor entries from the resource. If the
        // resource is missing, the list stays null and the next call tries again.
        if (hairColorDatas == null) {
            // ファイル読み込み
            var dic = ResourceLoad.Json("HairColor");
            if (dic != null) {
                hairColorDatas = new List<HairColorData>();
                for (int i = 0; i < CountCustomHairColor; i++) {
                    hairColorDatas.Add(new HairColorData(dic, i));
                }
            }
        }

        if (hairColorDatas != null) {
            // Looks an entry up by its ColorNo rather than its list position, and returns null
            // when none matches.
            return hairColorDatas.Find((f) => { return f.ColorNo == hairColor; });
        }

        return null;
	}

	// 髪スプライト名
	public static string GetHairTextureName(uint cosId, HairType hairType)
	{
        MasterCostume mc = Master.GetCostumeRecord(cosId);
        if (mc != null) {
            return mc.GetHairTextureName(hairType);
        }
        
        return null;
    }
    
	// ひげスプライト名
	public static string GetBeardTextureName(BeardType beardType, int hairColor)
	{
        // The name depends only on the beard type, so Chin (2) gives "beard_2".
        return string.Format("beard_{0}", (int)beardType);
	}
	
	// 髪型
	public HairType HairStyle
	{
		get { return (HairType)hair; }
		set { hair = (byte)UnityUtility.Range(0, CountHairStyle + 1, (int)value); }
	}

	// 髪・眉・ひげの色
	public int CustomHairColor
	{
        get { return hairCol; }
        set { hairCol = (byte)UnityUtility.Range(0, CountCustomHairColor - 1, (int)value); }
	}
	
    // カスタム髪色であるかの判定
    public bool IsCustomHairColor
    {
        // Becomes true once the current colour differs from the original, whether set through
        // CustomHairColor or loaded.
        get { return (orgHairCol != hairCol); }
    }

	// ひげのText名
	public static string GetBeardText(BeardType beardType)
	{
		// Values outside the four beard types return null.
		switch (beardType) {
        case BeardType.None:
            return SystemTextExt.GetText(SystemText.BeardNone);
        case BeardType.Mustache:
            return SystemTextExt.GetText(SystemText.BeardMustache);
        case BeardType.Chin:
            return SystemTextExt.GetText(SystemText.BeardChin);
        case BeardType.Full:
            return SystemTextExt.GetText(SystemText.BeardFull);
		}

        return null;
	}

	// ひげ
	public BeardType CurrentBeard
	{
		get { return (BeardType)beard; }
        set { beard = (byte)UnityUtility.Range(0, CountBeard - 1, (int)value); }
    }
    
    // ランダム作成
    public static AppearanceData CreateRandom()
	{
        // UnityEngine.Random.Range with int arguments excludes the maximum. So hair colour is 1 to
        // 8, and every other part runs from 0 to its count minus one.
        return new AppearanceData(
            (byte)UnityEngine.Random.Range(1, 9),
            (byte)UnityEngine.Random.Range(0, CountSkinColor), 
            (byte)UnityEngine.Random.Range(0, CountEyes),
            (byte)UnityEngine.Random.Range(0, CountEyeBrow),
            (byte)UnityEngine.Random.Range(0, CountMouth),
            (byte)UnityEngine.Random.Range(0, CountHairStyle)
        );
    }

    //===================================================================
    //
    // プライベートメソッド
    //
    //===================================================================
    // 親由来の血統乱数
    static int rndParentInt(int mama, int papa, int count)
    {
        // A roll below 500 picks the mother's value, otherwise the father's.
        int rnd = UnityUtility.RangeRandom(0, 1000);
        if (rnd < 500) {
            return mama;
        }

        return papa;
    }

	// 肌色
	static SkinColors rndParentSkin(SkinColors mama, SkinColors papa)
	{
		// 乱数操作
		int min;
		int max;

		// Sorting the two parents first lets the draw work whichever parent is lower. For example,
		// Latin (2) and Asia (1) give bounds 1 and 3.
		if (mama <= papa) {
			min = (int)mama;
			max = (int)papa;
		}
		else {
			min = (int)papa;
			max = (int)mama;
		}
		
		return (SkinColors)UnityUtility.RangeRandom(min, max + 1);
    }

    // 成人時のひげ処理
    public bool OnChangeAdultBeard()
    {
        // Only a beardless character can gain a beard, and only when Random() is a multiple of 16.
        // The new beard is drawn with a lower bound of 1, skipping None.
        if (CurrentBeard == BeardType.None && UnityUtility.Random() % 16 == 0) {
            beard = (byte)UnityUtility.RangeRandom(1, CountBeard);
            return true;
        }

        return false;
    }

    // 親由来の血統乱数
    static byte rndParentInheritedParts(int mama, int papa, int count)
    {
        // Example: mother 12 and father 27 give types 2 and 5. If type 2 wins, the value is 10
        // plus a random variant, then bounded to 0 and count minus one.
        int typeMama = mama / AppearanceData.CountParts;
        int typePapa = papa / AppearanceData.CountParts;

        int type = rndParentInt(typeMama, typePapa, AppearanceData.CountInheritedParts);
        
        int value = type * AppearanceData.CountParts + UnityUtility.RangeRandom(0, CountParts);
        return (byte)UnityUtility.Range(0, count - 1, value);
    }
    
    public string ToJsonString()
    {
        // Every value is written as a string, which the string constructor's cast and byte.Parse
        // expect.
        return Json.Serialize(new Dictionary<string, object> {
            {"orgHairCol", orgHairCol.ToString()},
            {"skinCol", skinCol.ToString()},
            {"eyes", eyes.ToString()},
            {"eyeBrow", eyeBrow.ToString()},
            {"mouth", mouth.ToString()},
            {"hair", hair.ToString()},
            {"hairCol", hairCol.ToString()},
            {"beard", beard.ToString()},
        });
    }

    //===================================================================
    //
    // セーブ＆ロード
    //
    //===================================================================
    // セーブ
    public void Save5792()
    {
        // The order must match the protected load constructor exactly.
        SaveManager.Write(orgHairCol);
        SaveManager.Write(skinCol);
        SaveManager.Write(eyes);
        SaveManager.Write(eyeBrow);
        SaveManager.Write(mouth);
        SaveManager.Write(hair);
        SaveManager.Write(hairCol);
        SaveManager.Write(beard);
    }

    // ロード
    public static AppearanceData Load5792()
    {
        return new AppearanceData();
    }
}
