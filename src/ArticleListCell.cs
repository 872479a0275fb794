/// <summary>
/// 物品一覧のセル
/// </summary>
[UnityEngine.RequireComponent(typeof(ArticleInfoDrawer))]
public class ArticleListCell : AbstractListCell
{
	private ArticleListPanel parentPanel;
	private ArticleData article;

	public ArticleData Article { get { return article; } }

	/// <summary>
	/// Keeps the panel and the article for later clicks. The article is drawn through the
	/// ArticleInfoDrawer that RequireComponent places on the same object.
	/// </summary>
	public void Initialize(ArticleListPanel parentPanel, ArticleData article)
	{
		this.parentPanel = parentPanel;
		this.article = article;
		GetComponent<ArticleInfoDrawer>().Initialize(article.Type, article.Id, article.Count);
	}

	public override void OnClick()
	{
		base.OnClick();
		// Reports the click to the owning panel, so Initialize must have run before any click.
		parentPanel.SelectCell(this);
	}
}
