/// <summary>
/// UI bitmap font; the value indexes AtlasManager's per-language arrays.
/// </summary>
public enum FontType
{
	Main,
}
