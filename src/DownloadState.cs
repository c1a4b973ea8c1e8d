/// <summary>
/// Three download states; built_in is 0, so an unset DownloadState reads built_in.
/// </summary>
public enum DownloadState
{
	built_in,
	not_downloaded,
	fully_downloaded
}
