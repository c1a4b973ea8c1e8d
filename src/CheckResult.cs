/// <summary>
/// Three check outcomes; not_downloaded is 0, so an unset CheckResult reads not_downloaded.
/// </summary>
public enum CheckResult
{
	not_downloaded,
	downloaded,
	update_available,
}
