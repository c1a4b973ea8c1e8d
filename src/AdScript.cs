/*
 * Sets up and drives mobile ads through the AndroidAdMobController singleton. Start creates the
 * shared banner and sets the interstitial unit from the row of adUnitIDCollection picked by game,
 * then subscribes to the banner's load callbacks. Initialize, which relies on the banner already
 * existing, adds a targeting keyword, loads an interstitial, shows the banner and starts a loop
 * that refreshes it every 15 seconds. The show, hide, refresh and interstitial calls route any
 * exception's stack trace to PluginManager.handleException instead of letting it propagate.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;
using SA.Pattern;

public class AdScript : MonoBehaviour {
	public static string version = "3.1.4 Android";
	public static int bundleCode = 74;
	public static bool adscriptInit = true;
	public static int platform = 1; // 0 - Apple, 1 - Google, 2 - Amazon
	public static int game = 12;	//0 - Toycar, 1 - Busdriver, 2 - Trainsim, 3 - GVG,4 - RodCar, 5 - Nano, 6 - Capsule, 7 - Careening, 8 - Traffic Jam, 9 - Homerun, 10 - Pickpocket, 11 - Wheel Racing, 12 - Euro Train Sim, 13 - Thunder Loco, 14 - Fast Bulldoze
	/// <summary>
	/// Indexed by game: column 0 holds the banner unit and column 1 the interstitial unit. Row 0 is
	/// empty, and with game set to 12 both requests read row 12.
	/// </summary>
	public static string[,] adUnitIDCollection = {{"", ""},
		{"ADMOB_BANNER_UNIT_ID_1", "ADMOB_INTERSTITIAL_UNIT_ID_1"},
		{"ADMOB_BANNER_UNIT_ID_2", "ADMOB_INTERSTITIAL_UNIT_ID_2"},
		{"ADMOB_BANNER_UNIT_ID_3", "ADMOB_INTERSTITIAL_UNIT_ID_3"},
		{"ADMOB_BANNER_UNIT_ID_4", "ADMOB_INTERSTITIAL_UNIT_ID_4"},
		{"ADMOB_BANNER_UNIT_ID_5", "ADMOB_INTERSTITIAL_UNIT_ID_5"},
		{"ADMOB_BANNER_UNIT_ID_6", "ADMOB_INTERSTITIAL_UNIT_ID_6"},
		{"ADMOB_BANNER_UNIT_ID_7", "ADMOB_INTERSTITIAL_UNIT_ID_7"},
		{"ADMOB_BANNER_UNIT_ID_8", "ADMOB_INTERSTITIAL_UNIT_ID_8"},
		{"ADMOB_BANNER_UNIT_ID_9", "ADMOB_INTERSTITIAL_UNIT_ID_9"},
		{"ADMOB_BANNER_UNIT_ID_10", "ADMOB_INTERSTITIAL_UNIT_ID_10"},
		{"ADMOB_BANNER_UNIT_ID_11", "ADMOB_INTERSTITIAL_UNIT_ID_11"},
		{"ADMOB_BANNER_UNIT_ID_12", "ADMOB_INTERSTITIAL_UNIT_ID_12"},
		{"ADMOB_BANNER_UNIT_ID_12", "ADMOB_INTERSTITIAL_UNIT_ID_12"}
	};

	
	/// <summary>
	/// Keeps BannerPop looping; setting it false ends the loop after its current 15-second wait.
	/// </summary>
	public bool bannerRefresh;
	
	/// <summary>
	/// Store pages numbered as in the trailing comments, with entry 0 as an empty placeholder.
	/// </summary>
	public static string[] rateIt = {"", //NA
		"http://play.google.com/store/apps/details?id=com.examplegames.ToyCarChallenge",	//1 - Toycar game
		"itms-apps://itunes.apple.com/app/idAPP_STORE_ID_1",										//2 - Toycar game
		"http://play.google.com/store/apps/details?id=com.examplegames.BusDriverHK",		//3 - Bus Driver game
		"itms-apps://itunes.apple.com/app/idAPP_STORE_ID_2",										//4 - Bus Driver game
		"itms-apps://itunes.apple.com/app/idAPP_STORE_ID_3",										//5 - Train Sim game
		"itms-apps://itunes.apple.com/app/idAPP_STORE_ID_4",										//6 - GVG game
		"itms-apps://itunes.apple.com/app/idAPP_STORE_ID_5",										//7 - rc car game
		"itms-apps://itunes.apple.com/app/idAPP_STORE_ID_6",										//8 - Nano game
		"itms-apps://itunes.apple.com/app/idAPP_STORE_ID_7",										//9 - capsule game
		"http://play.google.com/store/apps/details?id=com.examplegames.TrainSimLite",		//10 - Train Sim game
		"itms-apps://itunes.apple.com/app/idAPP_STORE_ID_8",										//11 - Homerun game
		"http://play.google.com/store/apps/details?id=com.examplestudio.EuroTrainSim",									//12 - Euro Train Sim game
		"amzn://apps/android?p=com.examplestudio.EuroTrainSim"};
		
	/// <summary>
	/// Static, so every AdScript instance and the load callbacks share one banner object.
	/// </summary>
	public static GoogleMobileAdBanner banner;
	
	/// <summary>
	/// Three developer pages, listed in the same order as the platform codes 0 to 2.
	/// </summary>
	public static string[] moreGames = {"itms-apps://itunes.apple.com/artist/idAPP_STORE_DEVELOPER_ID", "http://play.google.com/store/apps/developer?id=Example%20Studio",
		"amzn://apps/android?p=com.examplestudio.EuroTrainSim&showAll=1"};
	
	/// <summary>
	/// The banner must exist before the callbacks are attached, so the request happens first.
	/// </summary>
	void Start() {
		this.RequestBanner();
		this.RequestInterstitial();
		
		banner.OnFailedLoadingAction+=OnFailedLoadingAction;
		banner.OnLoadedAction+= OnLoadedAction;
	}
	
	/// <summary>
	/// Call after Start: bannerShow uses the static banner, and if it has not been created the
	/// failure is only reported through handleException.
	/// </summary>
	public void Initialize(){
		this.createAdRequestAndroid();
		Singleton<AndroidAdMobController>.Instance.LoadInterstitialAd();
		bannerShow();
		
		this.bannerRefresh = true;
		StartCoroutine (BannerPop ());
	}
	
	public void RequestBanner() {
		string adUnitID = adUnitIDCollection[AdScript.game, 0];
		
		Singleton<AndroidAdMobController>.Instance.Init(adUnitID);
		// Init receives the banner unit ID before the smart-size banner is created at the bottom
		// centre of the screen.
		banner = Singleton<AndroidAdMobController>.Instance.CreateAdBanner (TextAnchor.LowerCenter, GADBannerSize.SMART_BANNER);
	}
	
	public void RequestInterstitial() {
		string adUnitID = adUnitIDCollection[AdScript.game, 1];
		Singleton<AndroidAdMobController>.Instance.SetInterstisialsUnitID(adUnitID);
	}
	
	public void createAdRequestAndroid() {
		Singleton<AndroidAdMobController>.Instance.AddKeyword("game");
	}
	
	public void bannerHide(){
		try {
			banner.Hide();
		} catch (Exception e) {
			PluginManager.handleException(e.StackTrace.ToString());
		}
	}
	
	public void bannerShow(){
		try {
			banner.Show();
		} catch (Exception e) {
			PluginManager.handleException(e.StackTrace.ToString());
		}

	}
	
	public void refreshBanner(){
		try {
			banner.Refresh();
		} catch (Exception e) {
			PluginManager.handleException(e.StackTrace.ToString());
		}
	}
	
	public IEnumerator BannerPop(){
		// The first refresh happens immediately, then one every 15 seconds.
		while(this.bannerRefresh){
			this.refreshBanner();
			yield return new WaitForSeconds(15.0f);
		}
		yield return null;
	}
	
	public void ShowInterstitial() {
		try {
			Singleton<AndroidAdMobController>.Instance.ShowInterstitialAd();
		} catch (Exception e) {
			PluginManager.handleException(e.StackTrace.ToString());
		}

	}
	
	void OnLoadedAction (GoogleMobileAdBanner banner) {
		// Unsubscribes itself, so this handler runs only for the first successful load.
		banner.OnLoadedAction -= OnLoadedAction;

		// When the first load completes while scene 0 is active, the banner is hidden there.
		if(Application.loadedLevel == 0)
			bannerHide();

	}
	
	void OnFailedLoadingAction (GoogleMobileAdBanner banner) {
		// Unsubscribes after the first failure, so later failures are not handled here.
		banner.OnFailedLoadingAction -= OnFailedLoadingAction;
	}
	
}
