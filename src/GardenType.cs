/// <summary>
/// Kind of field or garden plot; the order must follow GardenTypeExt.typeTag.
/// </summary>
public enum GardenType
{
	None,
	Wheat,
	Vegetable,
	Garden,
	TropicalBee,
	TropicalFruit,
	TropicalFlower,
	AtriumFlower1,
	AtriumFlower2,
	HouseWheat,
	HouseVegetable,
}
