using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Downloads the content packs from the server at baseURL into the data folder, loads stored packs
/// and keeps them in memory as long as their BundleType allows.
/// </summary>
public class AssetBundleDownload : MonoBehaviour {
	public delegate void DownloadResult(DownloadResultDataNew data);
	public delegate void DownloadResultCompleted();
	public event DownloadResult downloadResultEvent;
	public event DownloadResultCompleted DownloadResultCompletedEvent;
	public AssetBundleClass[] assets;
	public string baseURL;

	private Dictionary<int, AssetBundle> loaded = new Dictionary<int, AssetBundle>();
	private Dictionary<int, BundleType> loadedType = new Dictionary<int, BundleType>();

	private string localPath(AssetBundleClass asset) {
		return Path.Combine(Application.persistentDataPath, asset.fileName);
	}

	public bool checkIfLocal(AssetBundleClass asset) {
		bool local = File.Exists(localPath(asset));
		asset.downloadState = local ? DownloadState.fully_downloaded : DownloadState.not_downloaded;
		return local;
	}

	public void loadFromLocal(AssetBundleClass asset, BundleType type) {
		StartCoroutine(loading(asset, type));
	}

	private IEnumerator loading(AssetBundleClass asset, BundleType type) {
		yield return null;
		AssetBundle bundle;
		if(!loaded.TryGetValue(asset.id, out bundle)) {
			bundle = AssetBundle.LoadFromFile(localPath(asset));
			if(bundle != null) {
				loaded[asset.id] = bundle;
				loadedType[asset.id] = type;
			}
		}
		raise(asset, bundle != null, bundle != null ? bundle.mainAsset as GameObject : null);
	}

	public void downloadAsset(AssetBundleClass asset, BundleType type) {
		StartCoroutine(downloading(asset));
	}

	private IEnumerator downloading(AssetBundleClass asset) {
		DownloadInstance.percentage = 0;
		WWW www = new WWW(baseURL.TrimEnd('/') + "/" + asset.fileName);
		while(!www.isDone) {
			DownloadInstance.percentage = www.progress * 100;
			yield return null;
		}
		DownloadInstance.percentage = www.progress * 100;
		bool success = string.IsNullOrEmpty(www.error);
		try {
			if(success) {
				File.WriteAllBytes(localPath(asset), www.bytes);
				asset.downloadState = DownloadState.fully_downloaded;
			}
		} catch(System.Exception e) {
			success = false;
			PluginManager.handleException(e.StackTrace.ToString());
		}
		raise(asset, success, null);
		if(success && DownloadResultCompletedEvent != null) {
			DownloadResultCompletedEvent();
		}
	}

	private void raise(AssetBundleClass asset, bool success, GameObject main) {
		DownloadResultDataNew data = new DownloadResultDataNew();
		data.success = success;
		data.id = asset.id;
		data.asset = main;
		if(downloadResultEvent != null) {
			downloadResultEvent(data);
		}
	}

	public void deleteLocalData(AssetBundleClass asset) {
		unload(asset.id);
		File.Delete(localPath(asset));
		asset.downloadState = DownloadState.not_downloaded;
	}

	/// <summary>
	/// Unloads every pack loaded as Temporary or Manual; Permanent ones stay for the session.
	/// </summary>
	public void removeFromMemory() {
		foreach(int id in new List<int>(loaded.Keys)) {
			if(loadedType[id] != BundleType.Permanent) {
				unload(id);
			}
		}
	}

	private void unload(int id) {
		AssetBundle bundle;
		if(loaded.TryGetValue(id, out bundle)) {
			bundle.Unload(true);
			loaded.Remove(id);
			loadedType.Remove(id);
		}
	}
}
