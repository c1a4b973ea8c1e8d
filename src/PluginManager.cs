/*
 * Static bridge between the game and the Android plugin layer for Google Play sign-in and
 * leaderboards, in-app billing, toast messages and Google Analytics events. PrimaryInit does its
 * work once per LevelManagement.initFlag: it starts tracking, can connect to Play services, sets
 * up billing through storeInit, and later calls the menu's restoreFunc. Billing runs as a chain of
 * handlers that unsubscribe themselves (OnBillingConnected, then OnRetrieveProductsFinised, or
 * onRetrieved for restores). The chain ends in InAppResult objects raised on buyProductResult,
 * with store SKUs mapped to the identifiers listeners expect. Play-service calls check the
 * connection state first and send exceptions to handleException.
 */
using UnityEngine;
using System.Collections;
using SA.Android.GMS;
using SA.Android.Games;
using SA.Android.Games.Billing;
using SA.Pattern;
using SA.Android;
using SA.Android.Analytics;
using System;

public class PluginManager : MonoBehaviour {
	/// <summary>
	/// Listeners get every purchase, decline and restore outcome here; when no listener is attached
	/// the result is not raised, so outcomes produced before anyone subscribes are lost.
	/// </summary>
	public delegate void BuyProductResult(InAppResult result);
	public static event BuyProductResult buyProductResult;

	/// <summary>
	/// Set true by PrimaryInit when it starts a Play services connection.
	/// </summary>
	public static bool loadingFlag;
	/// <summary>
	/// Gate for handleException: it starts true and the first report clears it, so the email prompt
	/// appears at most once while this static stays false.
	/// </summary>
	public static bool exceptionFlag = true;
	
	/// <summary>
	/// Becomes true only after billing setup and the product-details query that follows it both
	/// succeed; read through isInited.
	/// </summary>
	private static bool _isInited= false;


	//GooglePlayServices
	private static System.Action<GooglePlayConnectionResult> connectionResultAction; 
	private static System.Action<GooglePlayResult> leaderboardsLoadedAction;

	//Inapp
	private static System.Action<BillingResult> productPurchasedAction; 
	private static System.Action<BillingResult> billingSetupAction;
	private static System.Action<BillingResult> retrieveProductsAction;
	private static System.Action<BillingResult> productConsumedAction;

	private static System.Action<GooglePlayConnectionResult> reconnectResultAction;
	private static System.Action<BillingResult> purchaseResultAction;
	private static System.Action<GooglePlayResult> playResultAction;
	private static System.Action<BillingResult> restoreResultAction;
	private static System.Action<BillingResult> storeLoadedAction;
	private static System.Action<BillingResult> storeFinishedAction;


	/// <summary>
	/// Coroutine that acts only while LevelManagement.initFlag is true and clears the flag first,
	/// so a later start only reaches the final yield. With isConnect it shows the loading panel,
	/// subscribes the connection handler and waits 2 seconds before Connect. Billing setup runs in
	/// every case, and restoreFunc runs after a fixed 5-second wait rather than on a billing
	/// callback, so isInited may still be false at that point.
	/// </summary>
	public static IEnumerator PrimaryInit(bool isConnect = true) {
		if(LevelManagement.initFlag == true) {
			LevelManagement.initFlag = false;

			Singleton<AndroidGoogleAnalytics>.Instance.StartTracking();

			if(isConnect) {
				LevelManagement.loadingPlane.SetActive(true);
				loadingFlag = true;
				GameObject.Find("ScriptObject").GetComponent<LevelManagement>().rotate();
				// Subscribed before Connect so the result has a handler when it arrives; the
				// handler removes itself after one result.
				GooglePlayConnection.ActionConnectionResultReceived += ActionConnectionResultReceived;
			
				yield return new WaitForSeconds(2);
			
				Singleton<GooglePlayConnection>.Instance.Connect();
			}

			storeInit();

			yield return new WaitForSeconds(5);
			GameObject.Find("ScriptObject").GetComponent<MenuScript>().restoreFunc();
		}
		yield return null;
	}

	/// <summary>
	/// Same subscribe-then-connect pair as PrimaryInit, without the loading panel or the 2-second
	/// delay.
	/// </summary>
	public static void connect() {
		GooglePlayConnection.ActionConnectionResultReceived += ActionConnectionResultReceived;
		Singleton<GooglePlayConnection>.Instance.Connect ();
	}

	/// <summary>
	/// The button label is reset straight away, because no connection handler is subscribed for a
	/// disconnect.
	/// </summary>
	public static void disconnect() {
		Singleton<GooglePlayConnection>.Instance.Disconnect ();
		MenuScript.playServiceValue.text = "SIGN IN";
	}

	public static void clearAccount() {
		Singleton<GooglePlusAPI>.Instance.ClearDefaultAccount ();
	}

	/// <summary>
	/// Reached from the connection handler after a successful sign-in; the leaderboard handler
	/// detaches itself when loading finishes.
	/// </summary>
	public static void secondaryInit() {
		GooglePlayManager.ActionLeaderboardsLoaded += OnLeaderBoardsLoaded;

		Singleton<GooglePlayManager> .Instance.LoadLeaderBoards ();
	}

	/// <summary>
	/// All five SKUs are registered before Connect. The setup-finished handler then chains into a
	/// product-details query, and success there sets isInited.
	/// </summary>
	public static void storeInit ()	{
		AndroidNativeSettings.Instance.base64EncodedPublicKey ="YOUR_BASE64_ENCODED_PUBLIC_KEY";
	
		AndroidInAppPurchaseManager.Client.AddProduct ("train11");
		AndroidInAppPurchaseManager.Client.AddProduct ("train12");
		AndroidInAppPurchaseManager.Client.AddProduct ("tier2");
		AndroidInAppPurchaseManager.Client.AddProduct ("tier3");
		AndroidInAppPurchaseManager.Client.AddProduct ("removead");
		AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
		AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;
		AndroidInAppPurchaseManager.Client.Connect(AndroidNativeSettings.Instance.base64EncodedPublicKey);//connecting to service
	}

	public static bool isInited {
		get {
			return _isInited;
		}
	}
	
	
	
	/// <summary>
	/// Queries product details without subscribing a handler, so only handlers already attached to
	/// ActionRetrieveProducsFinished see the result.
	/// </summary>
	public static void loadStore() {
		AndroidInAppPurchaseManager.Client.RetrieveProducDetails ();
	}
	
	/// <summary>
	/// name must be a store SKU such as "tier2"; the outcome arrives in OnProductPurchased and is
	/// raised on buyProductResult with the mapped identifier.
	/// </summary>
	public static void buyProduct(string name) {
		AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
		AndroidInAppPurchaseManager.Client.Purchase(name);
	}
	
	/// <summary>
	/// Refreshes product details first; onRetrieved then checks ownership in the inventory, or
	/// shows a connection toast if the query failed.
	/// </summary>
	public static void restoreProduct() {
		AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += onRetrieved;
		AndroidInAppPurchaseManager.Client.RetrieveProducDetails ();
	}
	
	/// <summary>
	/// Maps store SKUs to the capitalized identifiers listeners use, e.g. "train11" becomes
	/// "Train11"; "removead" and any unlisted SKU pass through unchanged. state defaults to
	/// purchased, and declined results go through the same mapping.
	/// </summary>
	private static void OnProcessingPurchasedProduct (GooglePurchaseTemplate purchase, PurchaseState state = PurchaseState.purchased) {
		InAppResult inAppresult = new InAppResult();
		inAppresult.purchaseState = state;
		inAppresult.identifier = purchase.SKU;

		switch(purchase.SKU) {
		case "tier2":
			inAppresult.identifier = "Tier2";
			break;
		case "tier3":
			inAppresult.identifier = "Tier3";
			break;
		case "train11":
			inAppresult.identifier = "Train11";
			break;
		case "train12":
			inAppresult.identifier = "Train12";
			break;
		}

		if (buyProductResult != null) {
			buyProductResult(inAppresult);
		}
	}
	
	/// <summary>
	/// title is not shown; only message appears, as a 3-second toast.
	/// </summary>
	public static void showMessage(string title , string message) {
		AndroidToast.ShowToastNotification(message, 3);
	}

	/// <summary>
	/// Only the first call shows the toast and opens an email carrying s, the stack trace; later
	/// calls do nothing while exceptionFlag stays false.
	/// </summary>
	public static void handleException(string s) {
		if(exceptionFlag) {
			exceptionFlag = false;
			AndroidToast.ShowToastNotification("An exception has been encountered. Please help us resolve it by sending the mail", 5);
			MenuScript.SendEmail(s);
		}
	}
	
	
	/// <summary>
	/// Raises one restored result for each owned product, in the order tier2, tier3, removead,
	/// train11, train12, and shows a toast saying whether any were found. A declined result with
	/// identifier "none" is raised last in every case, including when billing is not connected.
	/// </summary>
	private static void AndroidRestoreCalled() {
		InAppResult inAppresult = new InAppResult();

		if(AndroidInAppPurchaseManager.Client.IsConnected) {
			bool flag = false;
			if(AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased ("tier2")) {
				inAppresult.purchaseState = PurchaseState.restored;
				inAppresult.identifier = "Tier2";
				if (buyProductResult != null) {
					buyProductResult(inAppresult);
				}
				flag = true;
			}
			// A new InAppResult for each product, so a listener that kept the previous object does
			// not see it change.
			inAppresult = new InAppResult();
			if(AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased ("tier3")) {
				inAppresult.purchaseState = PurchaseState.restored;
				inAppresult.identifier = "Tier3";
				if (buyProductResult != null) {
					buyProductResult(inAppresult);
				}
				flag = true;
			}
			inAppresult = new InAppResult();
			if(AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased ("removead")) {
				inAppresult.purchaseState = PurchaseState.restored;
				inAppresult.identifier = "removead";
				if (buyProductResult != null) {
					buyProductResult(inAppresult);
				}
				flag = true;
			}
			inAppresult = new InAppResult();
			if(AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased ("train11")) {
				inAppresult.purchaseState = PurchaseState.restored;
				inAppresult.identifier = "Train11";
				if (buyProductResult != null) {
					buyProductResult(inAppresult);
				}
				flag = true;
			}
			inAppresult = new InAppResult();
			if(AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased ("train12")) {
				inAppresult.purchaseState = PurchaseState.restored;
				inAppresult.identifier = "Train12";
				if (buyProductResult != null) {
					buyProductResult(inAppresult);
				}
				flag = true;
			}
			if(!flag) {
				AndroidToast.ShowToastNotification("There are no purchases to restore.", 5);
			} else {
				AndroidToast.ShowToastNotification("Your purchases, if any, have been restored.", 5);
			}
			// The object left over from the last product check is reused for the closing
			// declined/"none" result.
			inAppresult.purchaseState = PurchaseState.declined;
			inAppresult.identifier = "none";
			if (buyProductResult != null) {
				buyProductResult(inAppresult);
			}
		} else {
			inAppresult.purchaseState = PurchaseState.declined;
			inAppresult.identifier = "none";
			if (buyProductResult != null) {
				buyProductResult(inAppresult);
			}
		}
	}
	
	/// <summary>
	/// Does nothing unless Play services report STATE_CONNECTED; any exception goes to
	/// handleException as its stack trace only.
	/// </summary>
	public static void submitScore(int score, string id) {
		try {
			if(GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED) {
				Singleton<GooglePlayManager>.Instance.SubmitScoreById (id, score);
			}
		} catch(Exception e){
			handleException((e.StackTrace).ToString());
		}
	}
	
	/// <summary>
	/// Same connected-state check and exception routing as submitScore.
	/// </summary>
	public static void showLeaderboard(string id) {
		try {
			if(GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED) {
				Singleton<GooglePlayManager>.Instance.ShowLeaderBoardById (id);
			}
		} catch(Exception e){
			handleException((e.StackTrace).ToString());
		}
	}
	
	public static void showLeaderboards() {
		try {
			if(GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED) {
				Singleton<GooglePlayManager>.Instance.ShowLeaderBoardsUI ();
			}
		} catch(Exception e){
			handleException((e.StackTrace).ToString());
		}
	}
	
	public static void showAchievements() {
		try {
			if(GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED) {
				Singleton<GooglePlayManager>.Instance.ShowAchievementsUI ();
			}
		} catch(Exception e){
			handleException((e.StackTrace).ToString());
		}
	}


	/// <summary>
	/// Codes 1 to 18 each send one fixed category/action/label event, and any other value sends
	/// nothing. Codes 5 to 8 build the label from MenuScript's current selection: 8 with selButton
	/// 2 sends "Purchase Tier2", and 6 and 7 index the name arrays by the current counts.
	/// </summary>
	public static void Analytics(int a) {
		if(a == 1) {
			Singleton<AndroidGoogleAnalytics>.Instance.SendEvent ("InApp", "Purchase", "Success");
		} else if(a == 2) {
			Singleton<AndroidGoogleAnalytics>.Instance.SendEvent ("InApp", "Restore", "Success");
		} else if(a == 3) {
			Singleton<AndroidGoogleAnalytics>.Instance.SendEvent ("InApp", "Purchase", "Declined");
		} else if(a == 4) {
			Singleton<AndroidGoogleAnalytics>.Instance.SendEvent ("Career", "Pressed", "Route");
		} else if(a == 5) {
			Singleton<AndroidGoogleAnalytics>.Instance.SendEvent ("Quick Mode", "Route Selection", "" + MenuScript.routeCount);
		} else if(a == 6) {
			Singleton<AndroidGoogleAnalytics>.Instance.SendEvent ("Quick Mode", "Weather Selection", "" + MenuScript.weatherName[MenuScript.weatherCount]);
		} else if(a == 7) {
			Singleton<AndroidGoogleAnalytics>.Instance.SendEvent ("Quick Mode", "Time Selection", "" + MenuScript.timeName[MenuScript.timeCount]);
		} else if(a == 8) {
			Singleton<AndroidGoogleAnalytics>.Instance.SendEvent ("Store", "Pressed", "Purchase Tier" + MenuScript.selButton);
		} else if(a == 9) {
			Singleton<AndroidGoogleAnalytics>.Instance.SendEvent ("Store", "Pressed", "Restore");
		} else if(a == 10) {
			Singleton<AndroidGoogleAnalytics>.Instance.SendEvent ("Options", "Pressed", "Make a Suggestion");
		} else if(a == 11) {
			Singleton<AndroidGoogleAnalytics>.Instance.SendEvent ("Options", "Pressed", "Report Issue");
		} else if(a == 12) {
			Singleton<AndroidGoogleAnalytics>.Instance.SendEvent ("Options", "Pressed", "More Games");
		} else if(a == 13) {
			Singleton<AndroidGoogleAnalytics>.Instance.SendEvent ("Options", "Pressed", "Rate the Game");
		} else if(a == 14) {
			Singleton<AndroidGoogleAnalytics>.Instance.SendEvent ("Options", "Pressed", "Leaderboard");
		} else if(a == 15) {
			Singleton<AndroidGoogleAnalytics>.Instance.SendEvent ("Options", "Pressed", "Achievements");
		}  else if(a == 16) {
			Singleton<AndroidGoogleAnalytics>.Instance.SendEvent ("Options", "Pressed", "Facebook Button");
		}  else if(a == 17) {
			Singleton<AndroidGoogleAnalytics>.Instance.SendEvent ("Debriefing", "Pressed", "Penalty Box");
		}  else if(a == 18) {
			Singleton<AndroidGoogleAnalytics>.Instance.SendEvent ("Debriefing", "Pressed", "Leaderboard");
		}
	}
	
	/// <summary>
	/// Handles both outcomes: it hides the loading panel, sets the sign-in button label and starts
	/// loading leaderboards on success. It then unsubscribes, so the next connect() or PrimaryInit
	/// can subscribe again without leaving two handlers attached.
	/// </summary>
	private static void ActionConnectionResultReceived(GooglePlayConnectionResult result) {
		LevelManagement.loadingPlane.SetActive(false);
		LevelManagement.loadingFlag = false;
		if(result.IsSuccess) {
			Debug.Log ("Connected!");
			MenuScript.playServiceValue.text = "SIGN OUT";
			PluginManager.secondaryInit();
			
			
		} else {
			Debug.Log ("Cnnection failed with code: " + result.code.ToString());
			MenuScript.playServiceValue.text = "SIGN IN";
		}
		
		GooglePlayConnection.ActionConnectionResultReceived -= ActionConnectionResultReceived;
	}
	
	
	/// <summary>
	/// Unsubscribes first, so each restoreProduct call gets one callback.
	/// </summary>
	private static void onRetrieved(BillingResult result) {
		AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= onRetrieved;

		if(result.IsSuccess) {
			AndroidRestoreCalled();
		} else {
			showMessage("Not Connected", "Please check your internet connection");
		}
	}

	
	/// <summary>
	/// Only detaches itself; the success branch takes no action.
	/// </summary>
	private static void OnLeaderBoardsLoaded(GooglePlayResult result) {
		GooglePlayManager.ActionLeaderboardsLoaded -= OnLeaderBoardsLoaded;
		
		if(result.IsSucceeded) {
		}
	}
	
	/// <summary>
	/// Every purchase result is forwarded, success or not; failures are marked declined.
	/// </summary>
	private static void OnProductPurchased(BillingResult result) {
		if (result.IsSuccess) {
			OnProcessingPurchasedProduct (result.Purchase);
		} else {
			OnProcessingPurchasedProduct (result.Purchase, PurchaseState.declined);
		}

		Debug.Log ("Purchased Responce: " + result.Response.ToString() + " " + result.Message);
	}
	
	/// <summary>
	/// Second step of store setup: on success it requests product details, which
	/// OnRetrieveProductsFinised uses to set _isInited; a failed setup leaves isInited false.
	/// </summary>
	private static void OnBillingConnected(BillingResult result) {
		AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;
		if (result.IsSuccess) {
			AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetrieveProductsFinised;
			AndroidInAppPurchaseManager.Client.RetrieveProducDetails();
		} else {
		}
	}
	
	/// <summary>
	/// Last step of store setup: only success sets _isInited, and the response is logged either
	/// way.
	/// </summary>
	private static void OnRetrieveProductsFinised(BillingResult result)	{
		AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetrieveProductsFinised;
		
		if (result.IsSuccess) {
			_isInited = true;
		} else {
			
		}

		Debug.Log ("Connection Response: " + result.Response.ToString() + " " + result.Message);
	}
}
