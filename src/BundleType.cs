/// <summary>
/// Three bundle kinds; Permanent is 0, so an unset BundleType reads Permanent.
/// </summary>
public enum BundleType
{
	Permanent,
	Temporary,
	Manual,
}
