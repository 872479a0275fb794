/// <summary>
/// Entries of the costume list's type pull-down, in display order.
/// </summary>
public enum TypePullDownCostume
{
	All,
	Costume,
	Head,
	Face,
	Back,
	Hip,
}
