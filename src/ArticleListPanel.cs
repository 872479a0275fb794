/*
 * Shows a caller-supplied list of articles as cells, with an optional title and message.
 * Initialize stores the list and close callback before the base initialize() and createCellList()
 * run, because createCellList reads the stored list through getArticleList. The empty-list text
 * and the message label are set last.
 */
using System.Collections.Generic;
using UnityEngine;

public class ArticleListPanel : AbstractListPanel
{
	public UILabel MessageLabel;
	protected List<ArticleData> articleList;
	
	public void Initialize( List<ArticleData> articles, string title = null, string message = null, CloseDelegate closeDelegate = null)
	{
		this.articleList = articles;
		this.closeDelegate = closeDelegate;

		initialize();

		createCellList();

		addCommonParts( title);

		setNoCellLabelText( SystemText.ListNoCell.GetText());
		if( MessageLabel != null) MessageLabel.text = message;
	}

	protected List<ArticleData> getArticleList()
	{
		return articleList;
	}

	protected override void createCellList()
	{
		var articles = getArticleList();

		// A null list creates no cells, but updateNoCellLabel still runs after the loop for a null
		// or empty list.
		if( articles != null) {
			for( int i = 0; i < articles.Count; ++i) {
				var article = articles[i];
				var cell = createCell();
				// A created cell without an ArticleListCell component stays in the list but never
				// gets its article.
				if( cell != null) {
					var cellObj = cell.GetComponent<ArticleListCell>();
					if( cellObj != null) {
						cellObj.Initialize( this, article);
					}
				}
			}
		}

		updateNoCellLabel();
	}

	public void SelectCell( ArticleListCell selectCell)
	{

	}
}
