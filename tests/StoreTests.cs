/*
 * Plays the store, purchases, restores, ads, sign-in, leaderboards and the exception mail through
 * menu clicks. It checks the toasts and log lines the game prints, together with PlayerPrefs.
 * Billing is steered by reflection on private fields of the purchase client and its inventory. The
 * test that turns paying on resets it in a finally block, so later tests see a client that
 * declines and owns nothing. Output holds the whole log, so tests count matches in it or take a
 * substring from a saved length.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using SA.Android.Games.Billing;
using UnityEngine;
using Xunit;

/// <summary>The store, purchases and restore, ads, sign-in and leaderboards and the exception
/// report, typed as a player would, through the plugin stand-in.</summary>
public class StoreTests : GameTest {
	/// <summary>
	/// Splitting on the part gives one more piece than there are matches: "xAyA".Split("A") gives
	/// x, y and an empty piece, so 3 - 1 = 2.
	/// </summary>
	static int Count(string text, string part) { return text.Split(part).Length - 1; }

	/// <summary>Makes the billing stand-in pay (or not). It outlives a test, so turning it off
	/// also empties the inventory that paid purchases filled.</summary>
	static void Pay(bool paid) {
		AndroidInAppPurchaseManager client = AndroidInAppPurchaseManager.Client;
		// The fields are private, so they are reached through reflection; if a name does not
		// match, GetField returns null and the call throws.
		typeof(AndroidInAppPurchaseManager).GetField("paid", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(client, paid);
		if (!paid)
			((HashSet<string>)typeof(AndroidInventory).GetField("purchased", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(client.Inventory)).Clear();
	}

	/// <summary>Starts from the home screen and begins a quick-mode run on route 1.</summary>
	string BeginQuickRun() {
		// Both Next clicks take the defaults, and the 3 s wait lets the route load.
		return Do("click button1", "click Next", "click Next", "wait 3");
	}

	[Fact]
	public void TheStoreShowsItsPagesAndRestoreFindsNothingToRestore() {
		Start();
		// Six seconds after the first screen, a restore runs on its own and finds nothing.
		Assert.Contains("[toast] There are no purchases to restore.", Do("click closeLanguage", "wait 6"));
		string tiers = Do("click button2", "click storeRoute1", "show");
		Assert.Contains("text purchaseLabel: OWNED", tiers);
		Assert.Contains("button RemoveAd", tiers);
		Assert.Contains("text purchaseLabel: PURCHASE", Do("click storeRoute2", "show"));
		// Tier 3 cannot be bought while tier 2 is locked; the click only brings up the toast.
		Assert.Contains("[toast] You need to unlock TIER 2 to purchase TIER 3.", Do("click storeRoute3", "click Purchase"));
		string trains = Do("click storeType1", "show");
		Assert.Contains("text storeTrainLabel: FRENCH TRAIN 2", trains);
		Assert.Contains("text purchaseLabel: PURCHASE", trains);
		Assert.Contains("[toast] There are no purchases to restore.", Do("click Restore"));
	}

	[Fact]
	public void ADeclinedPurchaseSaysSoAndLeavesThePrefsUnchanged() {
		Start();
		Do("click closeLanguage", "wait 6", "click button2", "click storeRoute2");
		// The prefs file is read before the purchase and compared whole afterwards.
		string prefs = File.ReadAllText(Path.Combine(Data, "prefs.txt"));
		string said = Do("click Purchase");
		Assert.Contains("[billing] purchase tier2: declined", said);
		Assert.Equal(1, Count(said, "[toast] The product was not purchased. Please try again."));
		Assert.Equal(prefs, File.ReadAllText(Path.Combine(Data, "prefs.txt")));
	}

	[Fact]
	public void PaidPurchasesUnlockWhatTheyNameAndARestoreOnANewInstallFindsThem() {
		// Paying is turned on before Start so every purchase below succeeds, and finally turns it
		// off whatever fails.
		Pay(true);
		try {
			Start();
			Do("click closeLanguage", "wait 6", "click button2", "click RemoveAd");
			// RemoveAd sets showAd to 0 and leaves tierUnlocked at 1.
			Assert.Equal(new[] { 0, 1 }, new[] { PlayerPrefs.GetInt("showAd"), PlayerPrefs.GetInt("tierUnlocked") });
			Assert.DoesNotContain("button RemoveAd", Do("show"));
			Assert.Contains("text purchaseLabel: OWNED", Do("click storeType1", "click storeTrain10", "click Purchase", "show"));
			Do("click storeType0", "click storeRoute2", "click Purchase");
			Assert.Equal(new[] { 2, 1, 0 }, new[] { PlayerPrefs.GetInt("tierUnlocked"), PlayerPrefs.GetInt("addlTrain11"), PlayerPrefs.GetInt("addlTrain12") });
			// Three purchases bring three success toasts.
			Assert.Equal(3, Count(Output, "[toast] Your purchase was successful."));

			// Deleting prefs.txt and starting again acts like a new install, and the automatic
			// restore puts back the unlocks the inventory holds.
			File.Delete(Path.Combine(Data, "prefs.txt"));
			Start();
			Assert.Contains("[toast] Your purchases, if any, have been restored.", Do("wait 6"));
			Assert.Equal(new[] { 2, 1, 0, 0 }, new[] { PlayerPrefs.GetInt("tierUnlocked"), PlayerPrefs.GetInt("addlTrain11"), PlayerPrefs.GetInt("addlTrain12"), PlayerPrefs.GetInt("showAd") });
		} finally {
			Pay(false);
		}
	}

	[Fact]
	public void AdsShowInARunAndAfterItAndTheMenuHidesTheBanner() {
		Start();
		Do("click closeLanguage");
		// The banner and the interstitial are set up as soon as the first screen is closed.
		Assert.Contains("[ad] create SMART_BANNER banner at LowerCenter", Output);
		Assert.Contains("[ad] set interstitial unit ADMOB_INTERSTITIAL_UNIT_ID_12", Output);
		Assert.Equal("AdObject(Clone)", MenuScript.adObject.name);
		string run = BeginQuickRun();
		Assert.Contains("[ad] load interstitial from unit ADMOB_INTERSTITIAL_UNIT_ID_12", run);
		Assert.Contains("[ad] show banner: loaded", run);
		string back = Do("click PauseB", "click ExitB", "wait 1");
		Assert.Contains("[ad] show interstitial", back);
		Assert.Contains("[ad] hide banner", back);
		// Returning to the menu hides the banner and stops its refresh, so 16 s pass with no
		// refresh.
		Assert.False(MenuScript.adObject.bannerRefresh);
		Assert.DoesNotContain("[ad] refresh banner", Do("wait 16"));
		BeginQuickRun();
		// Reversing at the start and driving on for 25 s ends the run, and an interstitial shows
		// then too.
		Assert.Contains("[ad] show interstitial", Do("click StartB", "click ReverseB", "slide accelerator 10", "wait 25"));
	}

	[Fact]
	public void WithAdsRemovedNoAdIsShownAndRemoveAdsIsHidden() {
		Start();
		Do("click closeLanguage");
		PlayerPrefs.SetInt("showAd", 0);
		PlayerPrefs.Save();
		// Only output after this point is checked, because the first start showed ads before
		// showAd was 0.
		int from = Output.Length;
		Start();
		Assert.DoesNotContain("button RemoveAd", Do("click button2", "show"));
		Do("click Back");
		BeginQuickRun();
		Do("click PauseB", "click ExitB", "wait 1");
		Assert.DoesNotContain("[ad]", Output.Substring(from));
	}

	[Fact]
	public void TheAccountSignsInAndOutAndShowsTheBoards() {
		StartWith(("totalXPValue", 120), ("playMeterValue", 3));
		// The seeded XP of 120 and play meter of 3 are the scores the boards receive once signed
		// in.
		string signedIn = Do("click button3", "click optionButton6", "click playService0", "show");
		Assert.Contains("[signin] connect to Google Play: signed in", signedIn);
		Assert.Contains("text playServiceValue: SIGN OUT", signedIn);
		string boards = Do("click optionButton14", "click optionButton15", "click optionButton13");
		Assert.Contains("[leaderboard] submit score 120 to leaderboard LEADERBOARD_ID_CAREER_XP", boards);
		Assert.Contains("[leaderboard] submit score 3 to leaderboard LEADERBOARD_ID_SIM_COMPLETED", boards);
		Assert.Contains("[leaderboard] show all leaderboards", boards);
		Assert.Contains("[leaderboard] show achievements", boards);
		Assert.Contains("[signin] clear the default Google account", boards);
		string signedOut = Do("click playService1", "show", "click optionButton14");
		Assert.Contains("[signin] disconnect from Google Play: signed out", signedOut);
		Assert.Contains("text playServiceValue: SIGN IN", signedOut);
		// Once signed out, optionButton14 submits nothing.
		Assert.DoesNotContain("[leaderboard]", signedOut);
		Assert.Equal(1, PlayerPrefs.GetInt("playService"));
	}

	[Fact]
	public void AnExceptionInACareerRunIsReportedOnceByMail() {
		Start();
		Do("click closeLanguage", "click button0", "click careerTier1", "wait 1");
		AdScript.banner = null;	// the banner failed to be made: showing and refreshing it throw
		string run = Do("click Scenario 0", "wait 1", "click Next", "wait 3", "click PauseB", "click ExitB", "wait 1");
		// The failures of both show and refresh still come out as a single toast and a single mail
		// link.
		Assert.Equal(1, Count(run, "[toast] An exception has been encountered. Please help us resolve it by sending the mail"));
		Assert.Equal(1, Count(run, "[url] mailto:support@trainsim.example?subject=Exception%20in%20"));
		// The mail body carries the game type, URL-encoded.
		Assert.Contains("Game%20Setting%20Info%3A%20gameType%3A%20Career", run);
	}
}
