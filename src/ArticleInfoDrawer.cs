/*
 * Shows one article: an item, a weapon, a skill or one of the two currencies. Initialize stores
 * the type, id and count, turns on only the sub-drawer that matches the type, and fills the
 * labels. Type, Id, Count and Name all read the stored ArticleData, which stays ArticleData.None
 * until Initialize runs.
 */
using UnityEngine;

/// <summary>
/// 物品(アイテム・武器・スキル・お金)の情報を表示する
/// </summary>
public class ArticleInfoDrawer : AbstractWidget
{
	public UILabel NameLabel;
	public UILabel CountLabel;
	public UILabel DescriptionLabel;
	/// <summary>
	/// 種別ごとの描画(該当するものだけ表示)
	/// </summary>
	public ItemInfoDrawer ItemInfo;
	public WeaponInfoDrawer WeaponInfo;
	public SkillInfoDrawer SkillInfo;

	private ArticleData article = ArticleData.None;

	public ArticleType Type
	{
		get { return article.Type; }
	}

	public uint Id
	{
		get { return article.Id; }
	}

	public int Count
	{
		get { return article.Count; }
	}

	/// <summary>
	/// 表示名(お金は金額)
	/// </summary>
	public string Name
	{
		get
		{
			switch (article.Type)
			{
			// For the two currencies the name shown is the formatted count, not a stored name.
			// Gold uses the MoneyFormat text and Money uses the GemFormat text. For example, a
			// Gold count of 500 fills {0} of the money format with 500.
			case ArticleType.Gold: return string.Format(SystemTextExt.GetText(SystemText.MoneyFormat), article.Count);
			case ArticleType.Money: return string.Format(SystemTextExt.GetText(SystemText.GemFormat), article.Count);
			}
			return article.Name;
		}
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize(ArticleType type, uint id, int count)
	{
		this.article = new ArticleData(type, id, count);

		if (this.ItemInfo != null)
		{
			// Every sub-drawer is shown or hidden on every call, so a reused drawer never leaves
			// the panel of an earlier type visible. Only the matching drawer is initialized.
			this.ItemInfo.gameObject.SetActive(type == ArticleType.Item);
			if (type == ArticleType.Item)
			{
				this.ItemInfo.Initialize(id, count);
			}
		}
		if (this.WeaponInfo != null)
		{
			this.WeaponInfo.gameObject.SetActive(type == ArticleType.Weapon);
			if (type == ArticleType.Weapon)
			{
				this.WeaponInfo.Initialize(new WeaponData(id));
			}
		}
		if (this.SkillInfo != null)
		{
			this.SkillInfo.gameObject.SetActive(type == ArticleType.Skill);
			if (type == ArticleType.Skill)
			{
				this.SkillInfo.Initialize(new SkillData(id));
			}
		}

		if (this.NameLabel != null)
		{
			this.NameLabel.text = this.Name;
		}
		if (this.CountLabel != null)
		{
			this.CountLabel.text = count.ToString();
		}
		if (this.DescriptionLabel != null)
		{
			// The description goes through GetKinsokuText together with the label that will show
			// it, instead of being assigned as it is.
			this.DescriptionLabel.text = GetKinsokuText(this.DescriptionLabel, article.Description);
		}
	}
}
