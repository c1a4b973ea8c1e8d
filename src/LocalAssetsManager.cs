/*
 * Manages downloadable content packs for the menu. On first use it creates a persistent
 * AssetBundleDownload object holding persistent copies of its pack descriptors. It then places
 * menu train models under TrainContainer: the built-in ones first, then those from packs 2 and 3
 * if they are stored locally. A second flow lists the missing packs 0–3 as toggles, downloads the
 * ticked ones one after another in a coroutine that waits on event callbacks, and then reloads
 * scene 0. Initialize must run before the static menu methods, because it fills the static UI
 * references and assetBundleDownload that they use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LocalAssetsManager : MonoBehaviour
{
	/// <summary>
	/// Guards the one-time setup in Initialize; as a static field it outlives scene reloads, like
	/// the DontDestroyOnLoad objects it guards.
	/// </summary>
	public static bool assetInitialized = false;
	public GameObject assetManagerObject;
	/// <summary>
	/// Asset indices 0–3 not stored locally, rebuilt by checkAssetStatus; the entry at position k
	/// is shown by assetToggle[k], not by the toggle with the asset's own index.
	/// </summary>
	public static List<int> unavailableAssets = new List<int>();
	/// <summary>
	/// downloadMenuInit locks these assets' toggles on and then empties the list, so it must be
	/// refilled before each menu build.
	/// </summary>
	public static List<int> compulsoryAsset = new List<int>();
	public static AssetBundleDownload assetBundleDownload;
	/// <summary>
	/// Holds one entry per pending local load; importOnlineAssets waits while it is non-empty, and
	/// OnLoadComplete removes the entry.
	/// </summary>
	private List< int > loadedAsset = new List< int >();
	/// <summary>
	/// Set while a queued download runs; either completion handler clears it so assetQueuedDownload
	/// can move on.
	/// </summary>
	private bool downloading;
	public static Coroutine assetDownload;
	public static bool assetLoadedFlag = false;
	/// <summary>
	/// Indexed by train number: 1–2 and 12 come from resources, 3–6 from pack 2 and 7–11 from pack
	/// 3.
	/// </summary>
	public GameObject[] trains = new GameObject[15];

	private GameObject trainContainer;
	
    public static GameObject downloadingM;
	public static GameObject standbyM;	
	public GameObject deleteAssets;
	
	private int trainContainerCount;
	private const int totalAssets = 4;
	public static Toggle[] assetToggle = new Toggle[totalAssets];
	public static Text[] assetToggleLabel = new Text[totalAssets];
	public static string[] assetText = new string[]{"Route 2 Environment", "Route 3 Environment", "Tier 2 Trains", "Tier 3 Trains"};
	public static Text assetMessage;
	public static int iterator, currentAsset, selectedAssets;

    public void Initialize()
	{
		assetMessage = GameObject.Find("assetMessage").GetComponent<Text>();
		
		downloadingM = GameObject.Find("downloadingM");
		standbyM = GameObject.Find("standbyM");
		deleteAssets = GameObject.Find("DeleteAssets");
		
		trainContainer = GameObject.Find("TrainContainer");
		
		if(!assetInitialized)
		{
			// The array has five slots, so the copy loop below handles at most five descriptors.
			GameObject[] megaTempAssetContainer = new GameObject[5];
			GameObject go = Instantiate(assetManagerObject);
			DontDestroyOnLoad(go);
			go.name = "AssetBundleDownload";
			assetBundleDownload = go.GetComponent<AssetBundleDownload>();
			
			assetInitialized = true;
			for(int i = 0; i < assetBundleDownload.assets.Length; i++)
			{
				// Each descriptor is copied, made persistent and put back into assets, so the
				// packs outlive scene loads together with the downloader.
				megaTempAssetContainer[i] = Instantiate(assetBundleDownload.assets[i].gameObject);
				megaTempAssetContainer[i].name = assetBundleDownload.assets[i].name;
				DontDestroyOnLoad(megaTempAssetContainer[i]);
				assetBundleDownload.assets[i] = megaTempAssetContainer[i].GetComponent<AssetBundleClass>();
			}
		}
		
		// Toggles are found by the names assetToggle0..3 and assetToggleLabel0..3.
		for(int i = 0; i < totalAssets; i++)
		{
			assetToggle[i] = GameObject.Find("assetToggle" + i).GetComponent<Toggle>();
			assetToggleLabel[i] = GameObject.Find("assetToggleLabel" + i).GetComponent<Text>();
		}
		
		StartCoroutine(importOnlineAssets());
	}
	
	void Update()
	{
		if(MenuScript.menuState == 10 && downloadingM.activeInHierarchy)
		{
			// The percentage is floored, so 42.7 shows as "42%".
			downloadingM.transform.FindChild("downloadProgress").GetComponent<Text>().text = Mathf.FloorToInt(DownloadInstance.percentage) + "%";
		}
	}
	
    
	public void checkAndLoad(int id)
	{
		// Only a local pack is loaded; otherwise no marker is added and the wait in
		// importOnlineAssets ends at once.
		if(assetBundleDownload.checkIfLocal(assetBundleDownload.assets[id]))
		{
			// Subscribing before the load lets OnLoadComplete receive the result; it unsubscribes
			// itself after one call.
			assetBundleDownload.downloadResultEvent += OnLoadComplete;
			loadedAsset.Add(1);
			assetBundleDownload.loadFromLocal(assetBundleDownload.assets[id], BundleType.Permanent);
		}
		if(id == 3)
			this.Invoke("allAssetLoaded",1f);
			
	}
		
	// Invoked a second after the last pack is requested, so the menu opens even when a pack never
	// answers.
	void allAssetLoaded()
	{
		assetLoadedFlag = true;
	}

	private void loadTrain(GameObject g)
	{
		g.transform.parent = trainContainer.transform;
		g.transform.localPosition = new Vector3(0f, 0f, 0f);
		g.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
		// Menu trains get zero position and rotation relative to the container and five times
		// their prefab scale.
		g.transform.localScale = new Vector3(5f, 5f, 5f);
	}
	
	
	IEnumerator importOnlineAssets()
	{
		
		// Built-in trains 1 and 2 are taken from MenuTrain/TrainN inside the tier1trains resource.
		for(int i = 1; i < 3; i++)
		{
			trains[i] = Instantiate(Resources.Load<GameObject>("tier1trains").transform.FindChild("MenuTrain").gameObject.transform.FindChild("Train" + i).gameObject);
			trains[i].name = "MenuTrain" + i;
			loadTrain(trains[i]);
		}

		
		//load core assets
		trains[12] = Instantiate(Resources.Load<GameObject>("AdditionalTrains").transform.FindChild("MenuTrain").gameObject.transform.FindChild("Train12").gameObject);
		trains[12].name = "MenuTrain" + 12;
		loadTrain(trains[12]);
		
		// Packs load in order, 2 then 3; each wait yields one frame at a time until OnLoadComplete
		// removes the marker.
		checkAndLoad(2);
		while(loadedAsset.Count > 0)
		{
			yield return 0;
		}
		
		checkAndLoad(3);
		while(loadedAsset.Count > 0)
		{
			yield return 0;
		}
				
		assetLoadedFlag = true;
		yield return 0;
	}
	
	
	public void OnLoadComplete(DownloadResultDataNew data)
	{
		// The marker is removed even when the load fails, so the waiting coroutine still resumes.
		assetBundleDownload.downloadResultEvent -= OnLoadComplete;
		loadedAsset.RemoveAt(0);
		if(data.success)
		{
			if(data.id == 2)
			{
				// Pack 2 supplies trains 3–6 and pack 3 supplies trains 7–11, each from
				// MenuTrain/TrainN in the loaded bundle.
				for(int i = 3; i < 7; i++)
				{
					trains[i] = Instantiate(data.asset.transform.FindChild("MenuTrain").gameObject.transform.FindChild("Train" + i).gameObject);
					trains[i].name = "MenuTrain" + i;
					loadTrain(trains[i]);
				}
            }
			if(data.id == 3)
			{
				for(int i = 7; i < 12; i++)
				{
					trains[i] = Instantiate(data.asset.transform.FindChild("MenuTrain").gameObject.transform.FindChild("Train" + i).gameObject);
					trains[i].name = "MenuTrain" + i;
					loadTrain(trains[i]);
				}
			}
		}
	}	
    public static void downloadMenuInit()
	{		
		MenuScript.nextLabel.text = "Download";
		
		// Every toggle is hidden and reset first, so toggles beyond the number of missing packs
		// stay hidden.
		for(int i = 0; i < totalAssets; i++)
		{
			assetToggle[i].gameObject.SetActive(false);
			assetToggleLabel[i].text = string.Empty;
			assetToggle[i].isOn = false;
			assetToggle[i].interactable = true;
		}
			
		checkAssetStatus();
		
		// For example, with unavailable [1,3], toggle 0 reads "Route 3 Environment" and toggle 1
		// reads "Tier 3 Trains"; if 3 is compulsory, toggle 1 is locked on.
		for(int i = 0; i < unavailableAssets.Count; i++)
		{
			assetToggle[i].gameObject.SetActive(true);
			assetToggleLabel[i].text = assetText[unavailableAssets[i]];
			assetToggle[i].isOn = false;
			for(int j = 0; j < compulsoryAsset.Count; j++)
			{
				if(unavailableAssets[i] == compulsoryAsset[j])
				{
					assetToggle[i].interactable = false;
					assetToggle[i].isOn = true;
				}
			}
		}
		compulsoryAsset.Clear();
	}

	public static void checkAssetStatus()
	{
		unavailableAssets.Clear();
		
		// Only indices 0–3 are checked, though deleteAssetFunc also deletes asset 4.
		for(int i = 0; i < totalAssets; i++)
		{
			if(!assetBundleDownload.checkIfLocal(assetBundleDownload.assets[i]))
			{
				unavailableAssets.Add(i);
			}
		}
		
		if(unavailableAssets.Count > 0)
		{
			MenuScript.next.gameObject.SetActive(true);
			assetMessage.gameObject.SetActive(false);
		}
		else
		{
			MenuScript.next.gameObject.SetActive(false);
			assetMessage.gameObject.SetActive(true);
		}
	}

    private IEnumerator assetQueuedDownload()
    {
		currentAsset = 0;
		iterator = 0;
		
		// Unticked positions are skipped and ticked ones are downloaded one at a time.
		while(iterator < unavailableAssets.Count)
		{
			if(assetToggle[iterator].isOn)
			{
				currentAsset++;
				downloadingM.transform.FindChild("downloadAsset").GetComponent<Text>().text = "(" + currentAsset + "/" + selectedAssets + ")";
				assetBundleDownload.downloadResultEvent += OnIndividualDownloadComplete;
				// Only the last selected download registers the overall handler, which shows the
				// success message and re-enables the delete button.
				if(currentAsset == selectedAssets)
				{
					assetBundleDownload.DownloadResultCompletedEvent += OnDownloadComplete;
				}
				
				assetBundleDownload.downloadAsset(assetBundleDownload.assets[unavailableAssets[iterator]], BundleType.Temporary);

				downloading = true;
				// A failed download also clears the flag, so the loop goes on to the next ticked
				// pack.
				while(downloading)
				{
					yield return null;
				}
			}
			iterator++;
		}
		
		// Runs once the queue is done, whatever the results.
		SceneManager.LoadScene(0);	

    }
	
	public void OnIndividualDownloadComplete (DownloadResultDataNew data)
    {		
		assetBundleDownload.downloadResultEvent -= OnIndividualDownloadComplete;
        downloading = false;
		
		Debug.Log("individualdownload complete " + data.success);
		// If the last selected download fails, this keeps the success message from showing; for
		// earlier downloads the handler is not yet subscribed.
		if(!data.success)
		{
			assetBundleDownload.DownloadResultCompletedEvent -= OnDownloadComplete;
			PluginManager.showMessage("Download Failed", "The selected files were not downloaded.");
		}
	}
	
	public void OnDownloadComplete()
	{
		assetBundleDownload.DownloadResultCompletedEvent -= OnDownloadComplete;
		PluginManager.showMessage("Download Successful", "The selected files were downloaded.");
		downloading = false;
		deleteAssets.SetActive(true);
	}
	
	public static bool isAssetAvailable(int assetID)
	{
		// -1 stands for content that needs no pack.
		if( assetID == -1 )
			return true;
		return assetBundleDownload.checkIfLocal(assetBundleDownload.assets[assetID]);
	}
	
    public void download()
    {
		selectedAssets = 0;
		
		// This count must match the ticks that assetQueuedDownload finds, since it adds the
		// overall handler when currentAsset reaches it.
		for(int i = 0; i < unavailableAssets.Count; i++)
		{
			
			if(assetToggle[i].isOn)
			{
				selectedAssets++;
			}
		}
		
		showMenu("download");
		
		deleteAssets.SetActive(false);
		assetMessage.gameObject.SetActive(false);
		MenuScript.next.gameObject.SetActive(false);
		
        assetDownload = StartCoroutine(assetQueuedDownload());
    }
	
	public void deleteAssetFunc()
    {
		// Clears local data for all five descriptors, including asset 4, which the menu does not
		// list.
		assetBundleDownload.deleteLocalData(assetBundleDownload.assets[0]);
		assetBundleDownload.deleteLocalData(assetBundleDownload.assets[1]);
		assetBundleDownload.deleteLocalData(assetBundleDownload.assets[2]);
		assetBundleDownload.deleteLocalData(assetBundleDownload.assets[3]);
		assetBundleDownload.deleteLocalData(assetBundleDownload.assets[4]);
		
		// A pack's trains are destroyed only if the pack is still not local after deletion.
		if(!isAssetAvailable(2))
		{
			for(int i = 3; i < 7; i++)
			{
				if(trains[i] != null)
					Destroy(trains[i]);
			}
		}
		if(!isAssetAvailable(3))
		{
			for(int i = 7; i < 12; i++)
			{
				if(trains[i] != null)
					Destroy(trains[i]);
			}
		}
		downloadMenuInit();
	}
	/// <summary>
	/// Any string other than "download" shows the standby panel.
	/// </summary>
	public static void showMenu(string s)
	{
		if(s == "download")
		{
			downloadingM.SetActive(true);
			standbyM.SetActive(false);
		}
		else
		{
			downloadingM.SetActive(false);
			standbyM.SetActive(true);
		}
	}
}
