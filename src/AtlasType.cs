/// <summary>
/// UI sprite atlas; the value indexes AtlasManager's per-language arrays.
/// </summary>
public enum AtlasType
{
	Main,
	Sub1,
}
