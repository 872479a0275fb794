/// <summary>
/// Body a costume is made for, parsed by name; None is also the answer for a missing record.
/// </summary>
public enum CostumeTarget
{
	None,
	AdultMale,
	AdultFemale,
	ChildMale,
	ChildFemale,
	Baby,
	Imu,
}
