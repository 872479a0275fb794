/*
 * Represents an inborn talent as a pair of Talent values stored as bytes, one per parent. The
 * talent counts only when both halves match: IsEnable and the Is* checks need equal values, while
 * RandomTalent and GetFortuneString pick one half at random. The pair is saved either as a comma
 * string or as two bytes in a fixed order.
 */
using System;

[System.Serializable]
public class NativeAbility
{
	public enum Talent
	{
		Agility,
		Strength,
		Spirit,// ガード難易度下げる
		Charisma, // 交渉カードが貰えやすくなる
		Lucky, // 見つける確率アップ
		Agriculture, // 農村産業アップ
		Limit,
	};
	protected byte	mama;
	protected byte	papa;

	public NativeAbility(bool rndNG = false)
	{
		mama = (byte)UnityUtility.RangeRandom(0, (int)Talent.Limit);
		papa = (byte)UnityUtility.RangeRandom(0, (int)Talent.Limit);
		// When rndNG is set and the halves match, mama moves one step forward, wrapping at Limit,
		// so the halves no longer match. Example: both Spirit (2) gives mama Charisma (3), and
		// both Agriculture (5) wraps mama to Agility (0).
		if(rndNG == true && IsEnable == true)
		{
			// 強制的に相性悪い方に割り当てる
			mama = (byte)((mama + 1) % ((int)Talent.Limit));
		}
	}

	public NativeAbility(Talent m, Talent p)
	{
		mama = (byte)m;
		papa = (byte)p;
	}

	public NativeAbility(NativeAbility copy)
	{
		mama = copy.mama;
		papa = copy.papa;
	}

	public NativeAbility(string strSave)
	{
		// Expects at least two comma-separated byte fields, as ToSaveString writes. Malformed or
		// missing fields throw.
		string[] items = strSave.Split(',');
		mama = byte.Parse(items[0]);
		papa = byte.Parse(items[1]);
	}

	private Talent talentMama
	{
		get
		{
			return((Talent)mama);
		}
	}
	private Talent talentPapa
	{
		get
		{
			return((Talent)papa);
		}
	}
	public bool IsAgility
	{
		get
		{
			return(talentMama == talentPapa && talentMama == Talent.Agility);
		}
	}
	public bool IsStrength
	{
		get
		{
			return(talentMama == talentPapa && talentMama == Talent.Strength);
		}
	}
	public bool IsSpirit
	{
		get
		{
			return(talentMama == talentPapa && talentMama == Talent.Spirit);
		}
	}
	public bool IsCharisma
	{
		get
		{
			return(talentMama == talentPapa && talentMama == Talent.Charisma);
		}
	}
	public bool IsLucky
	{
		get
		{
			return(talentMama == talentPapa && talentMama == Talent.Lucky);
		}
	}
	public bool IsAgriculture
	{
		get
		{
			return(talentMama == talentPapa && talentMama == Talent.Agriculture);
		}
	}
	/// <summary>
	/// ランダムで選抜された資質
	/// </summary>
	public Talent RandomTalent
	{
		get
		{
			// Takes the mother's half when the roll is below 500 and the father's otherwise, even
			// when the halves differ.
			return(UnityUtility.RangeRandom(0, 1000) < 500 ? talentMama : talentPapa);
		}
	}
	/// <summary>
	/// ユニーク時のみTURE
	/// </summary>
	public bool IsEnable
	{
		get
		{
			return(talentMama == talentPapa && talentMama < Talent.Limit);
		}
	}
	/// <summary>
	/// セーブ用に文字列を取得
	/// </summary>
	public string ToSaveString()
	{
		return(string.Format("{0:D},{1:D}", (int)mama, (int)papa));
	}
	public string GetFortuneString
	{
		get
		{
			// Limit or any value outside the named talents returns null.
			switch(RandomTalent)
			{
			case Talent.Agility:	return(SystemTextExt.GetText(SystemText.FortuneAgility));
			case Talent.Strength:	return(SystemTextExt.GetText(SystemText.FortuneStrength));
			case Talent.Spirit:		return(SystemTextExt.GetText(SystemText.FortuneSpirit));
			case Talent.Charisma:	return(SystemTextExt.GetText(SystemText.FortuneCharisma));
			case Talent.Lucky:		return(SystemTextExt.GetText(SystemText.FortuneLucky));
			case Talent.Agriculture:return(SystemTextExt.GetText(SystemText.FortuneAgriculture));
			}
			return(null);
		}
	}
	public void Save5792()
	{
		SaveManager.Write(mama);
		SaveManager.Write(papa);
	}
	public static NativeAbility Load5792()
	{
		// Reads mama, then papa, matching the write order of Save5792.
		Talent m = (Talent)SaveManager.ReadByte(false);
		Talent p = (Talent)SaveManager.ReadByte(false);
		return(new NativeAbility(m, p));
	}
}
