/// <summary>
/// Growth stage of a crop, equal to the stage_id of its MasterCrop rows. None is an empty plot;
/// the growing stages come before Harvest, and Withering and Withered after it.
/// </summary>
public enum GardenStage
{
	None,
	Seed,
	Bud,
	Growing_1,
	Growing_2,
	Harvest,
	Withering,
	Withered,
}
