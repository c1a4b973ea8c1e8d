using UnityEngine;

/// <summary>
/// One content pack: its number (its place in AssetBundleDownload.assets, handed back as the
/// result's id), the file it is served and stored as, and what it holds.
/// </summary>
public class AssetBundleClass : MonoBehaviour {
	public int id;
	public string fileName;
	public AssetBundleType assetBundleType = AssetBundleType.none;
	public DownloadState downloadState = DownloadState.not_downloaded;
}
