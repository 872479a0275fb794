/// <summary>
/// Who a trap hits; All when the master gives no range.
/// </summary>
public enum TrapRange
{
	All,
	Party,
	PC,
}
