/*
 * Each Fact starts the menu on a fresh data folder, clicks and types as a player would, and checks
 * the printed screen, PlayerPrefs and MenuScript's static state. Restart and StartWith both get
 * past the language menu. StartWith also stores prefs and starts again, so the menu sees them when
 * it starts. A later Start in the same test keeps the data folder, which is how the tests show
 * that settings persist.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The main menu's jobs, typed as a player would, and the rules they rest on.</summary>
public class MenuTests : GameTest {
	/// <summary>Starts the game past the first start (defaults stored, language menu closed).</summary>
	void Restart() {
		Start();
		Do("click closeLanguage");
	}

	[Fact]
	public void FirstStartStoresDefaultsAndShowsTheLanguageMenuOnce() {
		Start();
		// The language menu and the first-start defaults appear within six seconds. The second
		// Start finds them stored and goes straight to the home labels.
		string first = Do("show", "wait 6");
		Assert.Contains("button English", first);
		Assert.Contains("restore called", first);
		Assert.Equal(new[] { 1, 1, 3, 2, 1 }, new[] { PlayerPrefs.GetInt("tierUnlocked"), PlayerPrefs.GetInt("trainQR"), PlayerPrefs.GetInt("carQR"), PlayerPrefs.GetInt("toQR"), PlayerPrefs.GetInt("Tier2Scenario2") });
		Assert.Equal("English", PlayerPrefs.GetString("Language"));
		Start();
		string second = Do("show");
		Assert.DoesNotContain("button English", second);
		Assert.Contains("text button0Label: CAREER", second);
	}

	[Fact]
	public void ALanguageChangesLabelsMessagesAndFontsAndIsRemembered() {
		Start();
		Assert.Contains("text button0Label: KARRIERE", Do("click German", "click closeLanguage", "show"));
		// Choosing German also switches the label font, here to TallLean.
		Assert.Equal("TallLean", GameObject.Find("button0Label").GetComponent<Text>().font.name);
		Assert.Contains("text careerTier2Label: STUFE 2", Do("click button0", "show"));
		Assert.Contains("text NextLabel: WÄHLEN", Do("key Escape", "click button1", "show"));
		Assert.Contains("text weatherValue: KLAR", Do("click Next", "show"));
		Start();
		Assert.Contains("text button1Label: SCHNELLES SPIEL", Do("show"));
		Assert.Equal("German", PlayerPrefs.GetString("Language"));
	}

	[Fact]
	public void CareerCardsFollowThePrefsAndASwipeShowsTheLockedTier() {
		StartWith(("Tier0Scenario0", 2), ("BestScoreT0S0", 345));
		string cards = Do("click button0", "click careerTier1", "wait 1", "click Scenario 1", "wait 1", "show");
		// Prefs count tiers and scenarios from 0, while cards are labelled from 1. So
		// Tier0Scenario0 and BestScoreT0S0 show on tier 1's card Scenario 1, with its score of
		// 345.
		Assert.Contains("text scenarioText: Scenario 1\ntext scoreText: 345 XP", cards);
		Assert.Contains("text scenarioText: Scenario 2\ntext Playable: PLAY", cards);
		Assert.Contains("text scenarioText: Scenario 4\ntext Locked: LOCKED", cards);
		// scenario 2 runs on spline 1 from station 2 to station 1, counted in spline 0's order
		Assert.Contains("text CscenarioValue: SCENARIO 2", cards);
		Assert.Contains("text CfromValue: Calatayud", cards);
		Assert.Contains("text CtoValue: Madrid Atocha", cards);
		// Dragging from right to left moves to the next tier, tier 2, which is locked and offers
		// UNLOCK NOW.
		string locked = Do("drag 1200 500 800 500", "show");
		Assert.Contains("text tierValue: TIER 2", locked);
		Assert.Contains("text panelLockedValue: Complete 10 scenarios of TIER 1 / to unlock TIER 2", locked);
		Assert.Contains("text NextLabel: UNLOCK NOW", locked);
	}

	[Fact]
	public void QuickModeSetupIsShownAndStored() {
		Restart();
		// trainButton4 belongs to tier 2, so with only tier 1 unlocked the bottom bar sends the
		// player to career mode.
		string locked = Do("click button1", "click trainP", "wait 1", "click trainButton4", "show");
		Assert.Contains("text trainTierValue: TIER 2", locked);
		Assert.Contains("text bottomBarText: PLAY THIS TRAIN BY UNLOCKING TIER 2 IN CAREER MODE", locked);
		string setup = Do("click trainButton2", "click carP", "click carP", "click carP", "click Next", "click tier2", "show");
		Assert.Contains("text bottomBarText: PLAY THIS ROUTE BY UNLOCKING TIER 2 IN CAREER MODE", setup);
		setup = Do("click tier1", "click weatherP", "click timeP", "click toP", "click freeRoam", "show");
		Assert.Contains("text weatherValue: OVERCAST", setup);
		Assert.Contains("text timeValue: NOON", setup);
		Assert.Contains("text fromValue: Madrid Atocha\n", setup);
		Assert.Contains("text toValue: Zaragoza-Delicias\n", setup);
		Assert.Contains("text stopValue: 2\ntext stopLabel: STOPS", setup);
		// The prefs already hold every choice made above, including roamCount 1 after freeRoam,
		// with no further click.
		Assert.Equal(new[] { 2, 5, 1, 2, 2, 1, 3, 1 }, new[] { PlayerPrefs.GetInt("trainQR"), PlayerPrefs.GetInt("carQR"), PlayerPrefs.GetInt("routeQR"),
			PlayerPrefs.GetInt("weatherQR"), PlayerPrefs.GetInt("timeQR"), PlayerPrefs.GetInt("fromQR"), PlayerPrefs.GetInt("toQR"), PlayerPrefs.GetInt("roamCount") });
	}

	[Fact]
	public void OptionsAreStoredAndLinksOpen() {
		Restart();
		Do("click button3", "click optionButton1", "click hint0", "key Escape", "click optionButton3", "slide engine 8", "slide master 3");
		Assert.Contains("text engineValue: 8", Do("show"));
		// Turning off angle3 stores angleisOn3 as 0, while angle4, left alone, stays at 1.
		Assert.Contains("toggle angle3: off", Do("key Escape", "click optionButton4", "click angle3", "show"));
		Assert.Equal(new[] { 0, 8, 3, 0, 1 }, new[] { PlayerPrefs.GetInt("hint"), PlayerPrefs.GetInt("engineV"), PlayerPrefs.GetInt("masterV"), PlayerPrefs.GetInt("angleisOn3"), PlayerPrefs.GetInt("angleisOn4") });
		string links = Do("key Escape", "click optionButton8", "click optionButton9", "click optionButton10", "click optionButton11", "click comingSoonButton", "show");
		// The four link buttons print one url line each; comingSoonButton prints none and shows
		// its text instead.
		Assert.Equal(4, links.Split("[url] ").Length - 1);
		Assert.Contains("[url] mailto:support@trainsim.example?subject=Reporting", links);
		Assert.Contains("text comingSoon: COMING SOON", links);
		Do("key Escape", "click optionButton6", "click playService0");
		// After a restart the engine slider still reads 8, and the sign-in made with playService0
		// shows as SIGN OUT after three seconds.
		Start();
		Assert.Contains("slider engine: 8", Do("click button3", "click optionButton3", "show"));
		Assert.Contains("text playServiceValue: SIGN OUT", Do("wait 3", "key Escape", "click optionButton6", "show"));
	}

	[Fact]
	public void TheTenthStartAsksForARatingOrASuggestion() {
		// Nine starts show no rating popup; the tenth does, and EnjoyNo followed by SuggestYes
		// opens a suggestion mail.
		for (int i = 1; i < 10; i++)
			Start();
		Assert.DoesNotContain("EnjoyYes", Do("show"));
		Start();
		Assert.Contains("[url] mailto:support@trainsim.example?subject=Suggestions", Do("click EnjoyNo", "click SuggestYes"));
		// Setting popCount to 9 makes the next Start show the popup again. There, EnjoyYes leads
		// to RateYes, which opens the store page.
		PlayerPrefs.SetInt("popCount", 9);
		PlayerPrefs.Save();
		Start();
		Assert.Contains("button RateYes", Do("click EnjoyYes", "show"));
		Assert.Contains("[url] http://play.google.com/store/apps/details?id=", Do("click RateYes"));
	}

	[Fact]
	public void BackAndEscapeStepBackAndEscapeAtHomeQuits() {
		Restart();
		Do("click button1", "click Next");
		// Next on the quick setup puts the menu in state 4. Escape steps back to 3, and Back
		// followed by Escape in career returns home to 0 without quitting.
		Assert.Equal(4, MenuScript.menuState);
		Do("key Escape");
		Assert.Equal(3, MenuScript.menuState);
		Do("click Back", "click button0", "key Escape");
		Assert.Equal(0, MenuScript.menuState);
		Assert.DoesNotContain("[quit]", Output);
		Assert.Contains("text logText: 8 : 0 / 9 : 0 / 10 : 0 / 11 : 0 / 12 : 0 / 13 : 1 / 14 : 0", Do("key G", "show"));
		// Escape at home, in state 0, prints the quit line.
		Assert.Contains("[quit] application quits", Do("key Escape"));
	}

	[Fact]
	public void FromAndToSkipEachOthersStationAndStayOnTheLine() {
		Restart();
		// Tracing from the defaults (from 1, to 2): fromP lands on 2, which to holds, so from
		// moves on to 3. toP then lands on 3, which from holds, so to moves on to 4.
		Do("click button1", "click Next", "click fromP", "click toP");
		Assert.Equal(new[] { 3, 4 }, new[] { PlayerPrefs.GetInt("fromQR"), PlayerPrefs.GetInt("toQR") });
		// fromP finds 4 taken, so from becomes 5. toP finds 5 taken, so to becomes 6. fromP finds
		// 6 taken with nothing beyond, so from stays 5. toN finds 5 taken, so to becomes 4.
		Do("click fromP", "click toP", "click fromP", "click toN");
		Assert.Equal(new[] { 5, 4 }, new[] { MenuScript.fromCount, MenuScript.toCount });
		// Three toN clicks take to from 4 down to 1. fromN goes to 4, 3 and 2, and the fourth
		// click would land on 1, which to holds, so from stays at 2.
		Do("click toN", "click toN", "click toN", "click fromN", "click fromN", "click fromN", "click fromN");
		Assert.Equal(new[] { 2, 1 }, new[] { MenuScript.fromCount, MenuScript.toCount });
	}

	[Fact]
	public void TiersUnlockFromTheLastScenariosOfTheTierBefore() {
		StartWith(("Tier0Scenario9", 1));
		// Nine finished scenarios of tier 0 are not enough, so only tier 1 is unlocked.
		Assert.Equal(1, MenuScript.tierUnlocked);
		int from = Output.Length;
		StartWith(("Tier0Scenario10", 1));	// ten scenarios done
		Assert.Contains("You have unlocked TIER 2", Output.Substring(from));
		// Unlocking tier 2 also stores it in prefs and raises the quick-play trains to 4. Route
		// 2's lock is uncovered while route 3's stays.
		Assert.Equal(new[] { 2, 2, 4 }, new[] { MenuScript.tierUnlocked, PlayerPrefs.GetInt("tierUnlocked"), MenuScript.QRtrainsUnlocked });
		Assert.False(MenuScript.QRrouteLock[2].activeSelf);
		Assert.True(MenuScript.QRrouteLock[3].activeSelf);
		// Pressing R leaves the unlocked tier at 2.
		Do("key R");
		Assert.Equal(2, MenuScript.tierUnlocked);
	}

	[Fact]
	public void TrainsUnlockByTierOrByTheirPurchase() {
		Restart();
		// Reads the NextLabel text shown after clicking a train button: everything after the label
		// name up to the end of the line.
		string Lock(int train) {
			return Do("click trainButton" + train, "show").Split("text NextLabel: ")[1].Split("\n")[0];
		}
		Do("click button1");
		Assert.Equal(new[] { "SELECT", "UNLOCK NOW", "UNLOCK NOW", "PURCHASE", "SELECT" }, new[] { Lock(2), Lock(6), Lock(9), Lock(10), Lock(12) });
		// With tier 2 earned, train 6 changes from UNLOCK NOW to DOWNLOAD. Train 10 shows DOWNLOAD
		// while train 11 still shows PURCHASE.
		StartWith(("tierUnlocked", 2), ("addlTrain11", 1));	// a tier earned, and a train bought
		Do("click button1");
		Assert.Equal(new[] { "DOWNLOAD", "UNLOCK NOW", "DOWNLOAD", "PURCHASE" }, new[] { Lock(6), Lock(7), Lock(10), Lock(11) });
		Do("click trainButton9", "click Next");	// a train locked by its tier opens the store on that tier
		// Next on a train locked by its tier moves the menu to state 5 with selButton 3.
		Assert.Equal(new[] { 5, 3 }, new[] { MenuScript.menuState, MenuScript.selButton });
	}
}
