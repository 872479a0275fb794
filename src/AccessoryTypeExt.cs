/// <summary>
/// Accessory slots in display order, and their offsets into per-slot arrays (Glass is offset 0).
/// </summary>
public static class AccessoryTypeExt
{
	/// <summary>
	/// Every equippable slot, in the order items are matched to a slot.
	/// </summary>
	public static readonly AccessoryType[] Types = new AccessoryType[] {
		AccessoryType.Glass, AccessoryType.Shoulder, AccessoryType.Head, AccessoryType.Hip,
	};

	public static int GetOffset(this AccessoryType self)
	{
		return (int)self - (int)AccessoryType.Glass;
	}

	public static AccessoryType ParseOffset(int offset)
	{
		return (AccessoryType)((int)AccessoryType.Glass + offset);
	}
}
