/*
 * Builds the set of train objects and the level environment when a scene loads. Initialize creates
 * 13 train slots and starts loadTrains, which fills slots 1, 2 and 12 from Resources. It then
 * loads asset bundles 2 and 3 one after the other, waiting on assetLoading until
 * OnTrainLoadComplete clears it, before moving the trains away and loading the environment. The
 * environment comes from the Environment field on tier 1, or from bundle 0 or 1 on tiers 2 and 3.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ResourcesManager : MonoBehaviour {
	public GameObject Environment;
	/// <summary>
	/// Set once loadTrains has placed every train it could load.
	/// </summary>
	public bool trainsFetched;
	/// <summary>
	/// True while a bundle load started by checkAndLoad is pending; loadTrains waits on it between
	/// bundles.
	/// </summary>
	public bool assetLoading;
	private GameObject fetchedTrains;
	private GameObject fetchedEnvironment;
	public GameObject[] trains;
	private enum assetType {train, environment};

	public void Initialize() {
		// Indexed by train number: slot 0 stays empty, 1-2 and 12 come from Resources, 3-6 from
		// bundle 2 and 7-11 from bundle 3.
		trains = new GameObject[13];

		assetLoading = false;
		fetchedEnvironment = GameObject.Find("FetchedEnvironment");
		fetchedTrains = GameObject.Find("FetchedTrains");

		StartCoroutine(loadTrains()); 
	}
	
	IEnumerator loadTrains() {
		int i;
		for(i = 1; i < 3; i++) {	
			trains[i] = Instantiate(Resources.Load<GameObject>("tier1trains").transform.FindChild("GameTrain").gameObject.transform.FindChild("Train" + i).gameObject);
			trains[i].transform.parent = fetchedTrains.transform;
		}

		trains[12] = Instantiate(Resources.Load<GameObject>("AdditionalTrains").transform.FindChild("GameTrain").gameObject.transform.FindChild("Train12").gameObject);
		trains[12].transform.parent = fetchedTrains.transform;

		// If bundle 2 is not stored locally, checkAndLoad leaves assetLoading false and the wait
		// ends at once, leaving trains 3-6 null.
		checkAndLoad(assetType.train, 2);
		while(assetLoading)	{
			yield return null;
		}

		checkAndLoad(assetType.train, 3);
		while(assetLoading)	{
			yield return null;
		}
		
		// Moves the container holding every instantiated train to (1000, 1000, 1000).
		fetchedTrains.transform.position = new Vector3(1000, 1000, 1000);

		trainsFetched = true;
		
		loadEnvironment();
		yield return null;
	}

	private void loadEnvironment() {
		if(Game.getTier() == 1) {			
			StartCoroutine(loadingAssets(Environment));
		} else if(Game.getTier() == 2) {
			checkAndLoad(assetType.environment, 0);
		} else if(Game.getTier() == 3) {
			checkAndLoad(assetType.environment, 1);
		}
	}

	/// <summary>
	/// Loads only bundles that checkIfLocal reports present. The matching handler is subscribed
	/// before loadFromLocal so the completion is received, and the handler removes itself
	/// afterwards.
	/// </summary>
	private void checkAndLoad(assetType a, int id) {
		if(LocalAssetsManager.assetBundleDownload.checkIfLocal(LocalAssetsManager.assetBundleDownload.assets[id])) {
			assetLoading = true;
			if(a == assetType.train) {
				LocalAssetsManager.assetBundleDownload.downloadResultEvent += OnTrainLoadComplete;
			} else if (a == assetType.environment)	{
				LocalAssetsManager.assetBundleDownload.downloadResultEvent += OnEnvironmentLoadComplete;
			}
			
			
			LocalAssetsManager.assetBundleDownload.loadFromLocal(LocalAssetsManager.assetBundleDownload.assets[id], BundleType.Manual);
		}
	}

	/// <summary>
	/// On failure the loading menu is still closed and audio turned back on, so the scene carries
	/// on without the environment.
	/// </summary>
	public void OnEnvironmentLoadComplete(DownloadResultDataNew data) {
		LocalAssetsManager.assetBundleDownload.downloadResultEvent -= OnEnvironmentLoadComplete;

		if(data.success) {
			StartCoroutine(loadingAssets(data.asset));
		} else {
			Game.inputController.loadingMenu.SetActive(false);
			Game.cameraManager.mainCamera.GetComponent<AudioListener>().enabled = true;
		}
	}
	

	/// <summary>
	/// When the graphics preference is 1, children named "High Detail" are skipped; otherwise every
	/// child is copied under FetchedEnvironment. One child is handled per frame so the loading text
	/// can update, e.g. an asset with 5 children takes at least 5 frames.
	/// </summary>
	private IEnumerator loadingAssets(GameObject asset)
	{
		Game.inputController.loadingText.text = "LOADER IS INITIALIZING..";
		int i = 0;
		GameObject part;
		while(i < asset.transform.childCount) {
			if(PlayerPrefs.GetInt("graphics") == 1) {
				if(asset.transform.GetChild(i).name != "High Detail") {
					Game.inputController.loadingText.text = "LOADING " + asset.transform.GetChild(i).gameObject.name.ToUpper() + "...";
					part = Instantiate(asset.transform.GetChild(i).gameObject);
					part.transform.parent = fetchedEnvironment.transform;
				}
			} else {
				Game.inputController.loadingText.text = "LOADING " + asset.transform.GetChild(i).gameObject.name.ToUpper() + "...";
				part = Instantiate(asset.transform.GetChild(i).gameObject);
				part.transform.parent = fetchedEnvironment.transform;
			}
			yield return null;
			i++;
		}
		Game.inputController.loadingText.text = "";
		Game.inputController.loadingMenu.SetActive(false);
		Game.cameraManager.mainCamera.GetComponent<AudioListener>().enabled = true;
		yield return null;
	}

	/// <summary>
	/// Clears assetLoading whenever a load completes, success or failure, so the wait loop in
	/// loadTrains ends; ids other than 2 and 3 instantiate nothing.
	/// </summary>
	public void OnTrainLoadComplete(DownloadResultDataNew data) {
		try {
			LocalAssetsManager.assetBundleDownload.downloadResultEvent -= OnTrainLoadComplete;

			if(data.success) {
				if(data.id == 2) {
					for(int i = 3; i < 7; i++)  {
						trains[i] = Instantiate(data.asset.transform.FindChild("GameTrain").gameObject.transform.FindChild("Train" + i).gameObject);
						trains[i].transform.parent = fetchedTrains.transform;
					}
					assetLoading = false;
				} else if(data.id == 3) {
					for(int i = 7; i < 12; i++)  {
						trains[i] = Instantiate(data.asset.transform.FindChild("GameTrain").gameObject.transform.FindChild("Train" + i).gameObject);
						trains[i].transform.parent = fetchedTrains.transform;
					}
					assetLoading = false;
				}
			}
			assetLoading = false;
		} catch (System.Exception e) {
			PluginManager.handleException((e.StackTrace).ToString ());
		}
	}


	/// <summary>
	/// Maps a train number to its bundle: 3-6 give 2, 7-11 give 3, and 1, 2 and any other number
	/// give -1, e.g. 12 gives -1 because loadTrains takes it from Resources.
	/// </summary>
	private int getTrainAssetID(int trainID) {
		if(trainID == 1 || trainID == 2) {
			return -1;
		} else if(trainID == 4 || trainID == 5 || trainID == 6 || trainID == 3) {
			return 2;
		} else if(trainID == 8 || trainID == 9 || trainID == 7 || trainID == 10 || trainID == 11) {
			return 3;
		} else {
			return -1;
		}
		
	}

}
