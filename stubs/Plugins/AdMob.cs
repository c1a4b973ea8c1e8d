// Stand-in for the Android plugin's AdMob ads: a banner "loads" when first shown or refreshed, and interstitials only print.
using System;
using UnityEngine;

public enum GADBannerSize {
	SMART_BANNER
}

public class AndroidAdMobController {
	private string interstitialUnitId;

	public void Init(string bannerUnitId) {
		Engine.Effect("ad", "init AdMob with banner unit " + bannerUnitId);
	}

	public GoogleMobileAdBanner CreateAdBanner(TextAnchor anchor, GADBannerSize size) {
		Engine.Effect("ad", "create " + size + " banner at " + anchor);
		return new GoogleMobileAdBanner();
	}

	public void SetInterstisialsUnitID(string unitId) {
		interstitialUnitId = unitId;
		Engine.Effect("ad", "set interstitial unit " + unitId);
	}

	public void LoadInterstitialAd() {
		Engine.Effect("ad", "load interstitial from unit " + interstitialUnitId);
	}

	public void ShowInterstitialAd() {
		Engine.Effect("ad", "show interstitial");
	}

	public void AddKeyword(string keyword) {
		Engine.Effect("ad", "add ad keyword " + keyword);
	}
}

public class GoogleMobileAdBanner {
	private bool loaded;

	public event Action<GoogleMobileAdBanner> OnLoadedAction;

	// Loading never fails here, so failure handlers are not kept.
	public event Action<GoogleMobileAdBanner> OnFailedLoadingAction { add { } remove { } }

	internal GoogleMobileAdBanner() {
	}

	public void Show() {
		Load("show banner");
	}

	public void Hide() {
		Engine.Effect("ad", "hide banner");
	}

	public void Refresh() {
		Load("refresh banner");
	}

	// The first Show or Refresh loads the banner and tells the listeners.
	private void Load(string action) {
		bool first = !loaded;
		loaded = true;
		Engine.Effect("ad", first ? action + ": loaded" : action);
		if (first) {
			OnLoadedAction?.Invoke(this);
		}
	}
}
