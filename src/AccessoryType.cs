/// <summary>
/// Accessory slot, saved as a byte key. Unknown comes first, so an accessory record whose type
/// does not parse is Unknown and is never equipped; None means the item is not an accessory.
/// </summary>
public enum AccessoryType
{
	Unknown,
	None,
	Glass,
	Shoulder,
	Head,
	Hip,
}
