/*
 * Starts the in-app store with SoomlaAssetsPets, listens to its purchase events, and credits coins
 * through GameData when a gold pack purchase completes. From purchase start until its result, a
 * cancellation or a store error, waitResponse and Common.dialogActive stay true. While
 * waitResponse is true, OnGUI dims the screen and shows a waiting label.
 */
using UnityEngine;
using Soomla;
using ChartboostSDK;

public class SoomlaUtils : MonoBehaviour {

	/// <summary>
	/// Coins added per pack by OnMarketPurchase; SoomlaAssetsPets passes the same values as pack
	/// amounts.
	/// </summary>
	public static int GOLD_PACK_1_VALUE = 10000;
	public static int GOLD_PACK_2_VALUE = 40000;
	public static int GOLD_PACK_3_VALUE = 100000;
	
	Texture2D blackTexture;
	bool waitResponse = false;
	public GUIStyle fontGuiStyle;


	void Awake()
	{
		// Kept across scene loads so the store handlers stay subscribed and the overlay keeps
		// drawing.
		DontDestroyOnLoad(gameObject); 	
	}
	
	void Start () {

		StoreController.Initialize(new SoomlaAssetsPets());
		StoreEvents.OnMarketPurchaseStarted += this.OnMarketPurchaseStarted;
		StoreEvents.OnMarketPurchase += this.OnMarketPurchase;
		StoreEvents.OnMarketPurchaseCancelled += this.OnMarketPurchaseCancelled;
		StoreEvents.OnStoreControllerInitialized += this.OnStoreControllerInitialized;
		StoreEvents.OnUnexpectedErrorInStore += this.OnUnexpectedErrorInStore;
		
		// A single black pixel, stretched over the screen at half alpha, forms the dimming layer.
		blackTexture = new Texture2D(1, 1);
		blackTexture.SetPixel(0, 0, Color.black);
		blackTexture.Apply();				
	}		

	void OnGUI()
	{
		if(waitResponse)
		{
			GUI.depth = 0;
			GUI.color = new Color(1, 1, 1, 0.5f);
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), blackTexture);
	
			GUI.color = new Color(1, 1, 1, 1);
			// Font size is 5% of the screen width, so a width of 1080 gives 54.
			fontGuiStyle.fontSize = (int)(Screen.width * 0.05f);
			fontGuiStyle.alignment = TextAnchor.MiddleCenter;
			GuiHelper.outlinedLabel(blackTexture, 0.1f, "center", "center", 0f, -0.2f, 0.001f, 0.001f, fontGuiStyle, new Color(0, 0.2f, 0, 1), new Color(1, 1, 1, 1), "Waiting....");
		}
	}

	public void OnMarketPurchaseStarted(PurchasableVirtualItem pvi) {
		Debug.Log("OnMarketPurchaseStarted: " + pvi.ItemId);	
		waitResponse = true;
		Common.dialogActive = true;
	}
	public void OnMarketPurchase(PurchasableVirtualItem pvi, string purchaseToken, string receipt) {
		Debug.Log("OnMarketPurchase: " + pvi.ItemId);	
		// An unknown item id credits nothing but still clears the waiting state below.
		if(pvi.ItemId == SoomlaAssetsPets.GOLD_PACK_1_UM)
		{
			GameData.setStatusValue("coins", GOLD_PACK_1_VALUE, "add");
		}
		else if(pvi.ItemId == SoomlaAssetsPets.GOLD_PACK_2_UM)
		{
			GameData.setStatusValue("coins", GOLD_PACK_2_VALUE, "add");
		}
		else if(pvi.ItemId == SoomlaAssetsPets.GOLD_PACK_3_UM)
		{
			GameData.setStatusValue("coins", GOLD_PACK_3_VALUE, "add");
		}
		waitResponse = false;
		Common.dialogActive = false;
	}
	public void OnMarketPurchaseCancelled(PurchasableVirtualItem pvi) {
		Debug.Log("OnMarketPurchaseCancelled: " + pvi.ItemId);	
		waitResponse = false;
		Common.dialogActive = false;
	}
	public void OnStoreControllerInitialized() {
		Debug.Log("OnStoreControllerInitialized");
	}

	public void OnUnexpectedErrorInStore(string err) {
		Debug.Log("OnUnexpectedErrorInStore" + err);
		waitResponse = false;
		Common.dialogActive = false;
	}
}
