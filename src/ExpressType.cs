/// <summary>
/// Two express kinds; important is 0 and oridinary is 1.
/// </summary>
public enum ExpressType
{
	important,
	oridinary
}
