using System;

/// <summary>
/// Item list tabs as bits, so one item may sit in several tabs. All and None are both zero:
/// filtering by All passes every item, and an item with no other bit falls into Etc.
/// </summary>
[Flags]
public enum ItemSortFlags
{
	All				= 0,
	None			= 0,
	Seed			= 1 << 0,
	FishingBait		= 1 << 1,
	Food			= 1 << 2,
	Deliverables	= 1 << 3,
	Plant			= 1 << 4,
	Fish			= 1 << 5,
	Foodstuff		= 1 << 6,
	Foppery			= 1 << 7,
	Costume			= 1 << 8,
	Fitment			= 1 << 9,
	Excavation		= 1 << 10,
	Material		= 1 << 11,
	Gift			= 1 << 12,
	Interior		= 1 << 13,
	Etc				= 1 << 14,
}
