/// <summary>
/// Master category of an item, weapon or skill, parsed by name; None comes first. Categories
/// below Charges are ordinary goods (travel gifts come from them); from Ticket on they are kept
/// for the account rather than in a character's bag (tickets as arena counts, the ones above
/// Ticket as the account's user items).
/// </summary>
public enum ArticleCategory
{
	None,
	RightToUse,		// 使用権
	Ticket,			// チケット
	Charges,		// 課金
	Book,			// 本
}
