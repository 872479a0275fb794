/*
 * Fills the detail labels of an animal profile from an AnimalData, after the base drawer handles
 * the human's profile. Each label is optional and set only when assigned; with no animal or no
 * human, every label gets null text, while ExistOnlyObjects depend only on the animal being
 * present. Fallback texts stand in for missing titles and talents, and absent match records count
 * as zero. The broken heart label's designer text is kept as a format string on first use and
 * reused on later calls.
 */
using UnityEngine;

/// <summary>
/// 動物詳細画面のための情報描画
/// </summary>
public class ProfileDetailsInfoDrawer : ProfileInfoDrawer
{
	public UILabel LoversTitleLabel = null; //恋人と伴侶で見出しが異なる
	public UILabel LoversNameLabel = null; //恋人と伴侶
	public UILabel RepresentativeFightLabel = null; //代表：バトル
	public UILabel RepresentativeJobLabel = null; //代表：コレクション
	public UILabel RepresentativeTempleLabel = null; //代表：神殿
	public UILabel RepresentativeOtherLabel = null; //代表：その他
	public UILabel MatchPointLocalLabel = null; //マッチ戦ポイント：ローカル
	public UILabel MatchPointTotalLabel = null; //マッチ戦ポイント：すれ違い
	/// <summary>
	/// Shown only for non-player humans; cleared for the player or when there is no human.
	/// </summary>
	public UILabel ThinkResultLabel = null;
	public UILabel StatusDateLabel = null; //デート度
	public UILabel StatusMatchLabel = null; //勝負度
	public UILabel StatusMarriageLabel = null; //恋人数
	public UILabel StatusFuneralLabel = null; //死水数
	public UILabel StatusHappyLabel = null; //ウレシャ
	public UILabel StatusSmellLabel = null; //クサシャ
	public UILabel StatusHungryLabel = null; //ハラヘリ
	public UILabel StatusTiredLabel = null; //ツカレ
	public UILabel TalentsLabel = null; //才能
	public UILabel BrokenHeartLabel = null; //失恋した数
	/// <summary>
	/// Taken from the label's own text on the first Initialize, before that text is overwritten;
	/// its {0} slot receives CountBrokenHeart.
	/// </summary>
	private string brokenHeartFormat; //失恋した数のフォーマット
	public GameObject[] ExistOnlyObjects = null; //データ有りの場合のみ有効化するオブジェクト

	/// <summary>
	/// 描画情報を更新する
	/// </summary>
	/// <param name="ad">描画先データ</param>
	public void Initialize(AnimalData ad)
	{
		// The base drawer receives null when either the animal or its human is missing.
		base.Initialize((ad != null && ad.GetHuman != null) ? ad.GetHuman.Profile : null);
		var man = ad != null ? ad.GetHuman : null;
		var lover = man != null ? man.GetAllLover : null;
		//データ依存系情報を描画
		foreach (var obj in ExistOnlyObjects) obj.SetActive(ad != null);
		if (LoversTitleLabel != null)
		{
			// Heading and partner name appear only when GetAllLover returns someone; LoversLabel
			// supplies the lover or spouse heading.
			LoversTitleLabel.text = lover != null ? man.LoversLabel : null; //恋人か伴侶で変化
		}
		if (LoversNameLabel != null)
		{
			LoversNameLabel.text = lover != null ? lover.AutoNameLong : null; //相手の名前
		}
		if (RepresentativeFightLabel != null)
		{
			// A null title for the group falls back to the group's "none" text; the label is null
			// only when there is no human.
			RepresentativeFightLabel.text = man != null
				? man.TitleStringGroup(HumanData.TitleGroup.Fight) ?? SystemText.RepresentativeFightNone.GetText()
				: null; //戦闘の代表　無ければ「無し」を格納
		}
		if (RepresentativeJobLabel != null)
		{
			RepresentativeJobLabel.text = man != null
				? man.TitleStringGroup(HumanData.TitleGroup.Job) ?? SystemText.RepresentativeJobNone.GetText()
				: null; //仕事の代表　無ければ「無し」を格納
		}
		if (RepresentativeTempleLabel != null)
		{
			RepresentativeTempleLabel.text = man != null
				? man.TitleStringGroup(HumanData.TitleGroup.Temple) ?? SystemText.RepresentativeTempleNone.GetText()
				: null; //神殿の代表　無ければ「無し」を格納
		}
		if (RepresentativeOtherLabel != null)
		{
			RepresentativeOtherLabel.text = man != null
				? man.TitleStringGroup(HumanData.TitleGroup.Other) ?? SystemText.RepresentativeOtherNone.GetText()
				: null; //その他の代表　無ければ「無し」を格納
		}
		if (MatchPointLocalLabel != null)
		{
			if (man != null)
			{
				//勝負状況情報
				int localWin = man.MatchPointLocal != null ? man.MatchPointLocal.Win : 0;
				int localLoss = man.MatchPointLocal != null ? man.MatchPointLocal.Loss : 0;
				MatchPointLocalLabel.text = localWin + SystemText.Win.GetText() + localLoss + SystemText.Lose.GetText(); //「xx勝xx敗」を格納
			}
			else MatchPointLocalLabel.text = null;
		}
		if (MatchPointTotalLabel != null)
		{
			if (man != null)
			{
				//勝負状況情報
				int totalWin = man.MatchPointTotal != null ? man.MatchPointTotal.Win : 0;
				int totalLoss = man.MatchPointTotal != null ? man.MatchPointTotal.Loss : 0;
				MatchPointTotalLabel.text = totalWin + SystemText.Win.GetText() + totalLoss + SystemText.Lose.GetText(); //「xx勝xx敗」を格納
			}
			else MatchPointTotalLabel.text = null;
		}
		if (ThinkResultLabel != null)
		{
			if (man != null && man.IsPlayer == false) ThinkResultLabel.text = man.ThinkResult;
			else ThinkResultLabel.text = null;
		}
		if (StatusDateLabel != null)
		{
			//データ有りなら遊んだ回数を格納
			StatusDateLabel.text = man != null ? man.StrStatusDate : null;
		}
		if (StatusMatchLabel != null)
		{
			//データ有りならマッチ戦回数を格納
			StatusMatchLabel.text = man != null ? man.StrStatusMatch : null;
		}
		if (StatusMarriageLabel != null)
		{
			//データ有りなら恋人数を格納
			StatusMarriageLabel.text = man != null ? man.StrStatusMarriage : null;
		}
		if (StatusFuneralLabel != null)
		{
			// Funeral count, filled by the same rule as the other status labels.
			StatusFuneralLabel.text = man != null ? man.StrStatusFuneral : null;
		}
		if (StatusHappyLabel != null)
		{
			//データ有りならウレシャ度を格納
			StatusHappyLabel.text = man != null ? man.StrStatusHappy : null;
		}
		if (StatusSmellLabel != null)
		{
			//データ有りならクサシャ度を格納
			StatusSmellLabel.text = man != null ? man.StrStatusSmell : null;
		}
		if (StatusHungryLabel != null)
		{
			//データ有りならハラヘリ度を格納
			StatusHungryLabel.text = man != null ? man.StrStatusHungry : null;
		}
		if (StatusTiredLabel != null)
		{
			//データ有りならツカレ度を格納
			StatusTiredLabel.text = man != null ? man.StrStatusTired : null;
		}
		
		if (TalentsLabel != null)
		{
			if (man != null)
			{
				//才能「俊敏」
				string s = string.Empty;
				if (man.IsAgility) s = concatByCommas(s, SystemText.TalentAgility.GetText());
				//才能「怪力」
				if (man.IsStrength) s = concatByCommas(s, SystemText.TalentStrength.GetText());
				//才能「精神」
				if (man.IsSpirit) s = concatByCommas(s, SystemText.TalentSpirit.GetText());
				//才能「魅力」
				if (man.IsCharisma) s = concatByCommas(s, SystemText.TalentCharisma.GetText());
				//才能「幸運」
				if (man.IsLucky) s = concatByCommas(s, SystemText.TalentLucky.GetText());
				// A human with no talent shows the None text rather than an empty label.
				if (string.IsNullOrEmpty(s)) s = SystemText.None.GetText();
				TalentsLabel.text = s;
			}
			else TalentsLabel.text = null;
		}
		if (BrokenHeartLabel != null)
		{
			// Only the first call reads the label; later calls would otherwise read the already
			// formatted text.
			if (brokenHeartFormat == null) brokenHeartFormat = BrokenHeartLabel.text;
			if (man != null)
			{
				// e.g. a format of "{0} times" with CountBrokenHeart 2 gives "2 times".
				BrokenHeartLabel.text = string.Format(brokenHeartFormat, man.CountBrokenHeart);
			}
			else BrokenHeartLabel.text = null;
		}
	}
	/// <summary>
	/// 半角コンマで繋げられた文字列を派生させる
	/// </summary>
	/// <param name="s1">一つ目の文字列</param>
	/// <param name="s2">二つ目の文字列</param>
	/// <returns>「1,2」の様に繋げられた文字列</returns>
	private string concatByCommas(string s1, string s2)
	{
		// Null or empty sides are dropped, so building from an empty string adds no leading comma;
		// "a" and "b" give "a,b".
		if (string.IsNullOrEmpty(s1)) return s2;
		if (string.IsNullOrEmpty(s2)) return s1;
		return string.Format("{0},{1}", s1, s2);
	}
}
