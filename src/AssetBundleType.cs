/// <summary>
/// Names asset bundle kinds; unnumbered members run from engine at 0 through none at 6.
/// </summary>
public enum AssetBundleType
{
	engine,
	coach,
	chapter,
	sound,
	route,
	express,
	none,
}
