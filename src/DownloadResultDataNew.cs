using UnityEngine;

public class DownloadResultDataNew {
	public bool success;
	public int id;
	public GameObject asset;
}
