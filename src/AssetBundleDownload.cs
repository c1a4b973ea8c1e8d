using UnityEngine;

public class AssetBundleDownload : MonoBehaviour {
	public delegate void DownloadResult(DownloadResultDataNew data);
	public delegate void DownloadResultCompleted();
	public event DownloadResult downloadResultEvent;
	public event DownloadResultCompleted DownloadResultCompletedEvent;
	public AssetBundleClass[] assets;

	public bool checkIfLocal(AssetBundleClass asset) {
		return false;
	}

	public void loadFromLocal(AssetBundleClass asset, BundleType type) {
	}

	public void downloadAsset(AssetBundleClass asset, BundleType type) {
	}

	public void deleteLocalData(AssetBundleClass asset) {
	}

	public void removeFromMemory() {
	}
}
