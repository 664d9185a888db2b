/*
 * Connects the game's shop to the store purchasing service. A single lazily created instance
 * registers every sellable product and starts store initialization from its constructor. Once the
 * store reports ready, OnInitialized copies localized prices onto premium inventory items and
 * replays owned purchases through updatePurchases. A purchase starts at purchaseItemWithID or
 * purchaseOfferWithID; the store then calls ProcessPurchase, which validates the receipt, grants
 * the offer, ownership or coins, and clears the remembered shop entry. Restoring goes through the
 * Apple extension and reports the result to the settings screen that asked for it.
 */
using System;

using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

public class IAPManager : IStoreListener
{
	/// <summary>
	/// Backing field for i; it stays null until i is first read or explicitly set.
	/// </summary>
	static IAPManager instance;
	
	/// <summary>
	/// The first read of i builds the manager, and the constructor starts store initialization, so
	/// that first access decides when the store is contacted. The setter swaps the instance without
	/// starting any initialization.
	/// </summary>
	[HideInInspector]
	public static IAPManager i
	{
		get
		{
			if(instance == null)
			{
				instance = new IAPManager();
			}
			return instance;
		}
		set
		{
			instance = value;
		}
	}
	
	
	//coin doubler
	public static string ID_COIN_DOUBLER = "COIN_DOUBLER";
	
	//player skins
	public static string ID_SKIN_BLACK = "SKIN_BLACK";
	public static string ID_SKIN_BLUE = "SKIN_BLUE";
	public static string ID_SKIN_DIGITAL_CAMO = "SKIN_DIGITAL_CAMO";
	public static string ID_SKIN_DRACO = "SKIN_DRACO";
	public static string ID_SKIN_FIRE = "SKIN_FIRE";
	public static string ID_SKIN_GREEN = "SKIN_GREEN";
	public static string ID_SKIN_DALLEFEN = "SKIN_DALLEFEN";
	public static string ID_SKIN_ORANGE = "SKIN_ORANGE";
	public static string ID_SKIN_RED = "SKIN_RED";
	public static string ID_SKIN_TOXIC_FIRE = "SKIN_TOXIC_FIRE";
	public static string ID_SKIN_VIOLET = "SKIN_VIOLET";
	public static string ID_SKIN_WHITE = "SKIN_WHITE";
	public static string ID_SKIN_YELLOW = "SKIN_YELLOW";
	
	//enemy skins
	public static string ID_SKIN_SKULL_ALIEN = "SKIN_SKULL_ALIEN";
	public static string ID_SKIN_SKULL_RAM = "SKIN_SKULL_RAM";
	public static string ID_SKIN_SKULL_HUMAN = "SKIN_SKULL_HUMAN";
	
	//special offers
	public static string ID_SPECIAL_OFFER_RECRUITER = "OFFER_RECRUITER";
	/// <summary>
	/// Each offer grants the coin doubler, every skin and a fixed coin bonus, as set in
	/// updateOfferPurchase.
	/// </summary>
	public static string ID_SPECIAL_OFFER_OFFICIER = "OFFER_OFFICIER";
	public static string ID_SPECIAL_OFFER_VETERAN = "OFFER_VETERAN";
	public static string ID_SPECIAL_OFFER_WING_COMMANDER = "OFFER_WING_COMMANDER";
	
	//coins
	public static string ID_COINS_3000 = "ID_COINS_3000";
	/// <summary>
	/// The coin packs are registered as consumables. updatePurchases skips them, and only
	/// updateCoinPurchases turns a completed purchase into credits, using the amount in each ID's
	/// name.
	/// </summary>
	public static string ID_COINS_7000 = "ID_COINS_7000";
	public static string ID_COINS_25000 = "ID_COINS_25000";
	public static string ID_COINS_70000 = "ID_COINS_70000";
	
	/// <summary>
	/// Field initializers run before the constructor body, so this is the value SetPublicKey
	/// receives during construction.
	/// </summary>
	public string publicKey = "GOOGLE_PLAY_PUBLIC_KEY_PLACEHOLDER";
	
	/// <summary>
	/// Null until OnInitialized assigns the controller's product collection.
	/// </summary>
	public ProductCollection products;
	/// <summary>
	/// Assigned only in OnInitialized. getAllProducts and both purchase methods go through it, so
	/// they need initialization to have succeeded.
	/// </summary>
	private IStoreController controller;
    // A Store Extension which implements platform-specific IAP features.
	private IExtensionProvider extensions;
	
	/// <summary>
	/// Obtained in OnInitialized; restorePurchases calls through it, so a restore must come after
	/// successful initialization.
	/// </summary>
	private IAppleExtensions m_AppleExtensions;
	
	/// <summary>
	/// Set true by OnInitialized and false by OnInitializeFailed. It is the guard that makes the
	/// two purchase entry points return early.
	/// </summary>
	private bool initialized = false;
	
	
	/// <summary>
	/// The settings screen from the most recent restorePurchases call; OnTransactionsRestored
	/// reports the outcome only to it.
	/// </summary>
	private Settings settingsWindow = null;
	/// <summary>
	/// The shop entry for the purchase in flight. purchaseItemWithID sets it, and ProcessPurchase
	/// and OnPurchaseFailed clear it. updatePurchases refreshes its graphics. purchaseOfferWithID
	/// leaves it unchanged.
	/// </summary>
	private ShopListItem purchasingItem = null;
	
	
	public IAPManager()
	{
		// Each product is registered under an internal ID from the constants above, plus one
		// store-specific ID per store, and both stores use the same string here. Non-consumables
		// are the items that updatePurchases re-grants from receipts; consumable coin packs are
		// granted once, in ProcessPurchase.
		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

		
		var googlePlayConfiguration = builder.Configure<IGooglePlayConfiguration>();
		
		googlePlayConfiguration.SetPublicKey(publicKey);
		
		builder.AddProduct(ID_COIN_DOUBLER, ProductType.NonConsumable, new IDs{
			{"sk.dallefen.deadorbitfree.coindoubler",											GooglePlay.Name},
			{"sk.dallefen.deadorbitfree.coindoubler",											AppleAppStore.Name}
		});
		
		//skins
		builder.AddProduct(ID_SKIN_BLACK, ProductType.NonConsumable, new IDs{
			{"sk.dallefen.deadorbitfree.black",											GooglePlay.Name},
			{"sk.dallefen.deadorbitfree.black",											AppleAppStore.Name}
		});
		
		builder.AddProduct(ID_SKIN_BLUE, ProductType.NonConsumable, new IDs{
			{"sk.dallefen.deadorbitfree.blue",											GooglePlay.Name},
			{"sk.dallefen.deadorbitfree.blue",											AppleAppStore.Name}
		});
		
		builder.AddProduct(ID_SKIN_DIGITAL_CAMO, ProductType.NonConsumable, new IDs{
			{"sk.dallefen.deadorbitfree.digital_camo",									GooglePlay.Name},
			{"sk.dallefen.deadorbitfree.digital_camo",									AppleAppStore.Name}
		});
		
		builder.AddProduct(ID_SKIN_DRACO, ProductType.NonConsumable, new IDs{
			{"sk.dallefen.deadorbitfree.draco",											GooglePlay.Name},
			{"sk.dallefen.deadorbitfree.draco",											AppleAppStore.Name}
		});
		
		builder.AddProduct(ID_SKIN_FIRE, ProductType.NonConsumable, new IDs{
			{"sk.dallefen.deadorbitfree.fire",									GooglePlay.Name},
			{"sk.dallefen.deadorbitfree.fire",									AppleAppStore.Name}
		});
		
		builder.AddProduct(ID_SKIN_GREEN, ProductType.NonConsumable, new IDs{
			{"sk.dallefen.deadorbitfree.green",											GooglePlay.Name},
			{"sk.dallefen.deadorbitfree.green",											AppleAppStore.Name}
		});
		
		builder.AddProduct(ID_SKIN_DALLEFEN, ProductType.NonConsumable, new IDs{
			{"sk.dallefen.deadorbitfree.dallefen",										GooglePlay.Name},
			{"sk.dallefen.deadorbitfree.dallefen",										AppleAppStore.Name}
		});
		
		builder.AddProduct(ID_SKIN_ORANGE, ProductType.NonConsumable, new IDs{
			{"sk.dallefen.deadorbitfree.orange",											GooglePlay.Name},
			{"sk.dallefen.deadorbitfree.orange",											AppleAppStore.Name}
		});
		
		builder.AddProduct(ID_SKIN_RED, ProductType.NonConsumable, new IDs{
			{"sk.dallefen.deadorbitfree.red",											GooglePlay.Name},
			{"sk.dallefen.deadorbitfree.red",											AppleAppStore.Name}
		});
		
		builder.AddProduct(ID_SKIN_SKULL_ALIEN, ProductType.NonConsumable, new IDs{
			{"sk.dallefen.deadorbitfree.skull_alien",										GooglePlay.Name},
			{"sk.dallefen.deadorbitfree.skull_alien",										AppleAppStore.Name}
		});
		
		builder.AddProduct(ID_SKIN_SKULL_RAM, ProductType.NonConsumable, new IDs{
			{"sk.dallefen.deadorbitfree.skull_devilram",										GooglePlay.Name},
			{"sk.dallefen.deadorbitfree.skull_devilram",										AppleAppStore.Name}
		});
		
		builder.AddProduct(ID_SKIN_SKULL_HUMAN, ProductType.NonConsumable, new IDs{
			{"sk.dallefen.deadorbitfree.skull_human",										GooglePlay.Name},
			{"sk.dallefen.deadorbitfree.skull_human",										AppleAppStore.Name}
		});
		
		builder.AddProduct(ID_SKIN_TOXIC_FIRE, ProductType.NonConsumable, new IDs{
			{"sk.dallefen.deadorbitfree.toxic_fire",											GooglePlay.Name},
			{"sk.dallefen.deadorbitfree.toxic_fire",											AppleAppStore.Name}
		});
		
		builder.AddProduct(ID_SKIN_VIOLET, ProductType.NonConsumable, new IDs{
			{"sk.dallefen.deadorbitfree.violet",												GooglePlay.Name},
			{"sk.dallefen.deadorbitfree.violet",												AppleAppStore.Name}
		});
		
		builder.AddProduct(ID_SKIN_WHITE, ProductType.NonConsumable, new IDs{
			{"sk.dallefen.deadorbitfree.white",										GooglePlay.Name},
			{"sk.dallefen.deadorbitfree.white",										AppleAppStore.Name}
		});
		
		builder.AddProduct(ID_SKIN_YELLOW, ProductType.NonConsumable, new IDs{
			{"sk.dallefen.deadorbitfree.yellow",											GooglePlay.Name},
			{"sk.dallefen.deadorbitfree.yellow",											AppleAppStore.Name}
		});
		
		//special offers
		builder.AddProduct(ID_SPECIAL_OFFER_RECRUITER, ProductType.NonConsumable, new IDs{
			{"sk.dallefen.deadorbitfree.pack.recruiter",											GooglePlay.Name},
			{"sk.dallefen.deadorbitfree.pack.recruiter",											AppleAppStore.Name}
		});
		
		builder.AddProduct(ID_SPECIAL_OFFER_OFFICIER, ProductType.NonConsumable, new IDs{
			{"sk.dallefen.deadorbitfree.pack.officier",											GooglePlay.Name},
			{"sk.dallefen.deadorbitfree.pack.officier",											AppleAppStore.Name}
		});
		
		builder.AddProduct(ID_SPECIAL_OFFER_VETERAN, ProductType.NonConsumable, new IDs{
			{"sk.dallefen.deadorbitfree.pack.veteran",											GooglePlay.Name},
			{"sk.dallefen.deadorbitfree.pack.veteran",											AppleAppStore.Name}
		});
		
		builder.AddProduct(ID_SPECIAL_OFFER_WING_COMMANDER, ProductType.NonConsumable, new IDs{
			{"sk.dallefen.deadorbitfree.pack.wing.commander",											GooglePlay.Name},
			{"sk.dallefen.deadorbitfree.pack.wing.commander",											AppleAppStore.Name}
		});
		
		//coins
		builder.AddProduct(ID_COINS_3000, ProductType.Consumable, new IDs{
			{"sk.dallefen.deadorbitfree.coins.3000",											GooglePlay.Name},
			{"sk.dallefen.deadorbitfree.coins.3000",											AppleAppStore.Name}
		});
		
		builder.AddProduct(ID_COINS_7000, ProductType.Consumable, new IDs{
			{"sk.dallefen.deadorbitfree.coins.7000",											GooglePlay.Name},
			{"sk.dallefen.deadorbitfree.coins.7000",											AppleAppStore.Name}
		});
		
		builder.AddProduct(ID_COINS_25000, ProductType.Consumable, new IDs{
			{"sk.dallefen.deadorbitfree.coins.25000",											GooglePlay.Name},
			{"sk.dallefen.deadorbitfree.coins.25000",											AppleAppStore.Name}
		});
		
		builder.AddProduct(ID_COINS_70000, ProductType.Consumable, new IDs{
			{"sk.dallefen.deadorbitfree.coins.70000",											GooglePlay.Name},
			{"sk.dallefen.deadorbitfree.coins.70000",											AppleAppStore.Name}
		});
		
		// Initialization is asynchronous. The store later calls OnInitialized or
		// OnInitializeFailed on this object, so controller is still null when the constructor
		// returns.
		UnityPurchasing.Initialize(this, builder);
	}
	
	public void initialize()
	{
	}
	
	/// <summary>
	/// Keeps the controller and extensions and marks the manager ready. It then matches every
	/// inventory item against every store product by comparing the item's premium ID with
	/// product.definition.id, which is the internal ID. For example, an item whose premium ID is
	/// "SKIN_RED" receives the localized price and ISO currency code of the product registered as
	/// ID_SKIN_RED.
	/// </summary>
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		Debug.Log("OnInitialized()");
		this.controller = controller;
		this.extensions = extensions;
		
		m_AppleExtensions = extensions.GetExtension<IAppleExtensions>();
		
		initialized = true;
		
		// The category count comes from the number of names in the enum, so X.i.inventoryItems
		// must have at least that many rows.
		int arrayLength = System.Enum.GetNames(typeof (X.InventoryItemType)).Length;
		for (int t = 0; t < arrayLength; t++)
		{
			for (int a = 0; a < X.i.inventoryItems[t].Length; a++)
			{
				InventoryItem invItem = X.i.inventoryItems[t][a];
				foreach (Product product in controller.products.all)
				{
					Debug.Log(product.definition.id + "  ------ " + product.metadata.localizedPrice);
					
					//premium items
					if (invItem.isPremium() && invItem.getPremiumID().Equals(product.definition.id))
					{
						invItem.setPremiumPrice(product.metadata.localizedPrice);
						invItem.setPremiumCurrency(product.metadata.isoCurrencyCode);
						
						// The item may not have a shop entry yet; the entry's graphics are
						// refreshed only when one is attached.
						if (invItem.getShopListItemParentObject() != null)
						{
							invItem.getShopListItemParentObject().setGraphicsToEnabled();
						}
					}
				}
			}
		}
		
		// The collection is published only after prices are copied. updatePurchases then
		// re-applies every product with a valid receipt, which restores owned non-consumables on
		// each successful initialization.
		products = controller.products;
		updatePurchases();
	}
	
	public void OnInitializeFailed(InitializationFailureReason error)
	{
		Debug.Log("OnInitializeFailed()");
		initialized = false;
	}
	
	
	public bool isInitialized()
	{
		return initialized;
	}
	
	
	
	/// <summary>
	/// Remembers the screen before starting the restore, so the callback knows where to report. The
	/// boolean result arrives at OnTransactionsRestored.
	/// </summary>
	public void restorePurchases(Settings settings)
	{
		settingsWindow = settings;
		m_AppleExtensions.RestoreTransactions(this.OnTransactionsRestored);
	}
	
	/// <summary>
	/// If no screen was recorded, the result is dropped after the restore.
	/// </summary>
	private void OnTransactionsRestored(bool success)
	{
		if (settingsWindow != null)
		{
			if (success)
			{
				settingsWindow.restoringSuccess();
			}
			else
			{
				settingsWindow.restoringFailed();
			}
		}
	}
	
	/// <summary>
	/// Validate throws IAPSecurityException for a receipt that fails the tangle data and bundle ID
	/// check, so the catch block alone decides validity. Either way the method returns Complete, so
	/// the store treats the transaction as finished. An invalid purchase is logged to analytics but
	/// grants nothing.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
	{
		bool validPurchase = true;
		var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.bundleIdentifier);
		try
		{
			IPurchaseReceipt[] result = validator.Validate(e.purchasedProduct.receipt);
			foreach (IPurchaseReceipt productReceipt in result)
			{
				Debug.Log(productReceipt.productID);
				Debug.Log(productReceipt.purchaseDate);
				Debug.Log(productReceipt.transactionID);
			}
		}
		catch (IAPSecurityException)
		{
			Debug.Log("Invalid receipt, not unlocking content");
			GoogleAnalyticsTracking.i.ga.LogEvent(new EventHitBuilder()
												.SetEventCategory("Fake purchase")
												.SetEventAction(e.purchasedProduct.definition.id)
												);
			
			validPurchase = false;
		}
		
		if (validPurchase)
		{
			PlayerPrefs.SetInt("ShowRate", 1);
			
			Debug.Log("processpurchase: " + e.purchasedProduct.definition.id);
			// Order matters. An offer first grants the doubler, the skins and its coins.
			// updatePurchases then rescans every receipt, and updateCoinPurchases adds the coin
			// pack amount. Because the scan skips coin packs, a pack is credited only once, here.
			updateOfferPurchase(e.purchasedProduct.definition.id);
			
			updatePurchases();
			updateCoinPurchases(e.purchasedProduct.definition.id);
			
			GoogleAnalyticsTracking.i.ga.LogItem(new ItemHitBuilder()
				.SetTransactionID(e.purchasedProduct.transactionID)
					.SetName(e.purchasedProduct.definition.id)
						.SetSKU(e.purchasedProduct.definition.id)
							.SetPrice(Convert.ToDouble(e.purchasedProduct.metadata.localizedPrice))
								.SetCurrencyCode(e.purchasedProduct.metadata.isoCurrencyCode)
									.SetQuantity(1)
										);
		}
		
		// Cleared on both the valid and invalid paths, so later scans such as the one at the next
		// initialization do not refresh this entry.
		purchasingItem = null;
		return PurchaseProcessingResult.Complete;
	}
	
	/// <summary>
	/// Walks every product and picks one branch per ID. An owned coin doubler sets X.doubleCoins,
	/// saves and marks its item bought. Any owned offer runs RestoreOffer. Coin packs are skipped.
	/// Every other product with a valid receipt is treated as an inventory item looked up by
	/// premium ID.
	/// </summary>
	private void updatePurchases()
	{
		Debug.Log("updatePurchases()");
		if (controller == null)
		{
			Debug.Log("updatePurchases() controller = null");
			return;
		}
		for (int a = 0; a < controller.products.all.Length; a++)
		{
			Product product = controller.products.all[a];
			
			// hasValidReceipt builds a validator and checks the receipt again for each product on
			// every call.
			if (product.definition.id.Equals(ID_COIN_DOUBLER) && hasValidReceipt(product))
			{
				Debug.Log("coin doubler owned");
				X.doubleCoins = true;
				X.saveData();
				X.i.getInventoryItemWithPremiumID(ID_COIN_DOUBLER).buyBaseLevel(false);
				if (purchasingItem != null)
				{
					purchasingItem.setGraphicsToEnabled();
					purchasingItem.setButtonGraphicsToEnabled();
					purchasingItem.premiumPurchased();
				}
				PlayerPrefs.SetInt("showStaticAds", 1);
			}
			else if(product.definition.id.Equals(ID_SPECIAL_OFFER_RECRUITER) && hasValidReceipt(product))
			{
				RestoreOffer();
			}
			else if(product.definition.id.Equals(ID_SPECIAL_OFFER_OFFICIER) && hasValidReceipt(product))
			{
				RestoreOffer();
			}
			else if(product.definition.id.Equals(ID_SPECIAL_OFFER_VETERAN) && hasValidReceipt(product))
			{
				RestoreOffer();
			}
			else if(product.definition.id.Equals(ID_SPECIAL_OFFER_WING_COMMANDER) && hasValidReceipt(product))
			{
				RestoreOffer();
			}
			else if(product.definition.id.Equals(ID_COINS_3000))
			{
				// Consumables give no lasting ownership, so the scan never grants them; credits
				// come only from updateCoinPurchases.
				continue;
			}
			else if(product.definition.id.Equals(ID_COINS_7000))
			{
				continue;
			}
			else if(product.definition.id.Equals(ID_COINS_25000))
			{
				continue;
			}
			else if(product.definition.id.Equals(ID_COINS_70000))
			{
				continue;
			}
			else
			{
				//all other IAP buy: skins
				if (hasValidReceipt(product))
				{
					// The lookup can return null when no inventory item uses that ID, and then
					// nothing changes for this product.
					InventoryItem invItem = X.i.getInventoryItemWithPremiumID(product.definition.id);
					if (invItem != null)
					{	
						Debug.Log("+updating purchase " + product.definition.id);
						invItem.buyBaseLevel(false);
						// The coin-pack exclusion stops a coin-pack entry being shown as owned
						// when the scan finds some other owned item.
						if (purchasingItem != null && !purchasingItem.getItemData().getPremiumID().Equals(ID_COINS_3000) && !purchasingItem.getItemData().getPremiumID().Equals(ID_COINS_7000) && !purchasingItem.getItemData().getPremiumID().Equals(ID_COINS_25000) && !purchasingItem.getItemData().getPremiumID().Equals(ID_COINS_70000))
						{
							purchasingItem.setGraphicsToEnabled();
							purchasingItem.setButtonGraphicsToEnabled();
							purchasingItem.premiumPurchased();
						}
						
						X.saveData();
						PlayerPrefs.SetInt("showStaticAds", 1);
					}
				}
			}
		}
		
		// After the scan, a coin-pack entry being bought triggers the credit particles instead.
		// For example, buying ID_COINS_7000 makes ProcessPurchase call this method, which shows
		// the particles; updateCoinPurchases adds the 7000 credits afterwards.
		if (purchasingItem != null)
		{
			if (purchasingItem.getItemData().getPremiumID().Equals(ID_COINS_3000) || purchasingItem.getItemData().getPremiumID().Equals(ID_COINS_7000) || purchasingItem.getItemData().getPremiumID().Equals(ID_COINS_25000) || purchasingItem.getItemData().getPremiumID().Equals(ID_COINS_70000))
			{
				hangarScript.instance.CreateCreditParticles();
			}
		}
	}
	
	/// <summary>
	/// Returns false when the product has no receipt or when validation throws, and true otherwise.
	/// </summary>
	private bool hasValidReceipt(Product product)
	{
		if (!product.hasReceipt)
		{
			return false;
		}
		var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.bundleIdentifier);
		try
		{
			validator.Validate(product.receipt);
			return true;
		}
		catch (IAPSecurityException)
		{
			Debug.Log("Invalid receipt for " + product.definition.id);
			return false;
		}
	}
	
	/// <summary>
	/// Returns early while controller is null. IDs other than the four coin packs fall through
	/// without effect, so ProcessPurchase can call this for every purchase.
	/// </summary>
	private void updateCoinPurchases(string _id)
	{
		
		Debug.Log("updateCoinPurchases() " + _id);
		
		if (controller == null)
		{
			return;
		}			
		
		if(_id.Equals(ID_COINS_3000))
		{
			BuyCoins(3000);
		}
		else if(_id.Equals(ID_COINS_7000))
		{
			BuyCoins(7000);
		}
		else if(_id.Equals(ID_COINS_25000))
		{
			BuyCoins(25000);
		}
		else if(_id.Equals(ID_COINS_70000))
		{
			BuyCoins(70000);
		}
	}
	
	/// <summary>
	/// Adds to X.i.credits and saves straight away, once per call.
	/// </summary>
	private void BuyCoins(int coinCount)
	{
		Debug.Log("Buy coins " + coinCount);
		X.i.credits += coinCount;
		X.saveData();
	}
	
	/// <summary>
	/// C# == on strings compares values. The amounts are 10000 for recruiter, 27000 for officier,
	/// 70000 for veteran and 27000 for wing commander. Any other ID passes through unchanged, which
	/// lets ProcessPurchase call this for every product.
	/// </summary>
	public void updateOfferPurchase(string _purchaseID)
	{
		if (_purchaseID == ID_SPECIAL_OFFER_RECRUITER)
		{
			PurchaseSpecialOffer(_purchaseID, 10000);
		}
		else if (_purchaseID == ID_SPECIAL_OFFER_OFFICIER)
		{
			PurchaseSpecialOffer(_purchaseID, 27000);
		}
		else if (_purchaseID == ID_SPECIAL_OFFER_VETERAN)
		{
			PurchaseSpecialOffer(_purchaseID, 70000);
		}
		else if (_purchaseID == ID_SPECIAL_OFFER_WING_COMMANDER)
		{
			PurchaseSpecialOffer(_purchaseID, 27000);
		}
	}
	
	/// <summary>
	/// Grants the doubler, the skins and the coins, and saves before touching the UI, so the grant
	/// is stored before the offer closes. The offer closes, the shop switches to the mods tab
	/// through its toggle button, and the offer button is hidden. It needs hangarScript.instance
	/// and its shop to exist.
	/// </summary>
	private void PurchaseSpecialOffer(string _offerID, int coins)
	{
		Debug.Log("offer purchased " + _offerID);
		PurchaseCoinDoubler();
		PurchaseAllSkins();
		X.i.credits += coins;
		X.saveData();
		hangarScript.instance.specialOffer.CloseOffer();
		hangarScript.instance.menuScript.shopScript.tabBtnMods.gameObject.GetComponent<CustomToggleButton>().ButtonClicked();
		hangarScript.instance.menuScript.shopScript.offerButton.SetActive(false);
	}
	
	/// <summary>
	/// Clears the pending entry so that later scans do not refresh it.
	/// </summary>
	public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
	{
		Debug.Log("OnPurchaseFailed: " + i.definition.id);
		purchasingItem = null;
	}
	
	/// <summary>
	/// Needs controller to be set, which means OnInitialized must have run.
	/// </summary>
	public Product[] getAllProducts()
	{
		return controller.products.all;
	}
	
	/// <summary>
	/// Returns silently before initialization. The entry is recorded before the purchase starts so
	/// that ProcessPurchase and updatePurchases can refresh it. For an unknown or unavailable
	/// product nothing starts, but the entry stays recorded. Any exception is swallowed.
	/// </summary>
	public void purchaseItemWithID(string productID, ShopListItem purchItem)
	{
		if (!isInitialized())
		{
			return;
		}
		try
		{
			purchasingItem = purchItem;
			
			
			Product product = controller.products.WithID(productID);
			
			if (product != null && product.availableToPurchase)
			{
				controller.InitiatePurchase(product);
			}
		}
		catch (Exception)
		{
			
		}
	}
	
	/// <summary>
	/// Works like purchaseItemWithID but records no shop entry, so offer purchases leave
	/// purchasingItem as it was.
	/// </summary>
	public void purchaseOfferWithID(string productID)
	{
		if (!isInitialized())
		{
			return;
		}
		try
		{
			Product product = controller.products.WithID(productID);
			
			if (product != null && product.availableToPurchase)
			{
				controller.InitiatePurchase(product);
			}
		}
		catch (Exception)
		{
			
		}
	}
	
	/// <summary>
	/// Covers 16 skin IDs. Each one is marked owned, and its shop entry, if any, is refreshed.
	/// </summary>
	private void PurchaseAllSkins()
	{
		Debug.Log("PurchaseAllSkins()");
		PurchaseSkinWithID(ID_SKIN_BLACK);
		PurchaseSkinWithID(ID_SKIN_BLUE);
		PurchaseSkinWithID(ID_SKIN_DIGITAL_CAMO);
		PurchaseSkinWithID(ID_SKIN_DRACO);
		PurchaseSkinWithID(ID_SKIN_FIRE);
		PurchaseSkinWithID(ID_SKIN_GREEN);
		PurchaseSkinWithID(ID_SKIN_DALLEFEN);
		PurchaseSkinWithID(ID_SKIN_ORANGE);
		PurchaseSkinWithID(ID_SKIN_RED);
		
		PurchaseSkinWithID(ID_SKIN_SKULL_ALIEN);
		PurchaseSkinWithID(ID_SKIN_SKULL_HUMAN);
		PurchaseSkinWithID(ID_SKIN_SKULL_RAM);
		
		PurchaseSkinWithID(ID_SKIN_TOXIC_FIRE);
		PurchaseSkinWithID(ID_SKIN_VIOLET);
		PurchaseSkinWithID(ID_SKIN_WHITE);
		PurchaseSkinWithID(ID_SKIN_YELLOW);
	}
	
	/// <summary>
	/// Marks every skin and the coin doubler owned without touching shop entries or credits. Coins
	/// are added only in PurchaseSpecialOffer, so an offer found during a receipt scan grants no
	/// coins again. Setting offerType to 0 and all four shown flags to 1 covers every offer.
	/// </summary>
	private void RestoreOffer()
	{
		RestoreSkinWithID(ID_SKIN_BLACK);
		RestoreSkinWithID(ID_SKIN_BLUE);
		RestoreSkinWithID(ID_SKIN_DIGITAL_CAMO);
		RestoreSkinWithID(ID_SKIN_DRACO);
		RestoreSkinWithID(ID_SKIN_FIRE);
		RestoreSkinWithID(ID_SKIN_GREEN);
		RestoreSkinWithID(ID_SKIN_DALLEFEN);
		RestoreSkinWithID(ID_SKIN_ORANGE);
		RestoreSkinWithID(ID_SKIN_RED);
		
		RestoreSkinWithID(ID_SKIN_SKULL_ALIEN);
		RestoreSkinWithID(ID_SKIN_SKULL_HUMAN);
		RestoreSkinWithID(ID_SKIN_SKULL_RAM);
		
		RestoreSkinWithID(ID_SKIN_TOXIC_FIRE);
		RestoreSkinWithID(ID_SKIN_VIOLET);
		RestoreSkinWithID(ID_SKIN_WHITE);
		RestoreSkinWithID(ID_SKIN_YELLOW);
		
		X.doubleCoins = true;
		X.i.getInventoryItemWithPremiumID(ID_COIN_DOUBLER).buyBaseLevel(false);
		
		PlayerPrefs.SetInt("showStaticAds", 1);
		
		PlayerPrefs.SetInt("offerType", 0);
		PlayerPrefs.SetInt("offer1Shown", 1);
		PlayerPrefs.SetInt("offer2Shown", 1);
		PlayerPrefs.SetInt("offer3Shown", 1);
		PlayerPrefs.SetInt("offer4Shown", 1);
	}
	
	/// <summary>
	/// Ownership is set first, then the matching shop entry is refreshed.
	/// </summary>
	private void PurchaseSkinWithID(string _skinID)
	{
		RestoreSkinWithID(_skinID);
		PurchaseShopListItemWithID(_skinID);
	}
	
	/// <summary>
	/// The lookup result is used without a null check, so every skin ID passed here needs an
	/// inventory item.
	/// </summary>
	private void RestoreSkinWithID(string _skinID)
	{
		Debug.Log("RestoreSkinWithID(" + _skinID + ")");
		InventoryItem invItem = X.i.getInventoryItemWithPremiumID(_skinID);
		invItem.buyBaseLevel(false);
	}
	
	/// <summary>
	/// Scans the whole shop list and refreshes every entry whose premium ID matches, so a matching
	/// entry is never skipped.
	/// </summary>
	private void PurchaseShopListItemWithID(string _itemID)
	{
		Debug.Log("PurchaseShopListItemWithID(" + _itemID + ")");
		for (int a = 0; a < hangarScript.instance.menuScript.shopScript.shopListItems.Count; a++)
		{
			if (hangarScript.instance.menuScript.shopScript.shopListItems[a].getItemData().getPremiumID().Equals(_itemID))
			{
				hangarScript.instance.menuScript.shopScript.shopListItems[a].setGraphicsToEnabled();
				hangarScript.instance.menuScript.shopScript.shopListItems[a].setButtonGraphicsToEnabled();
				hangarScript.instance.menuScript.shopScript.shopListItems[a].premiumPurchased();
			}
		}
	}
	
	/// <summary>
	/// Looks up the item first, refreshes its shop entry, then marks it owned and sets the same
	/// showStaticAds flag used by the other unlock paths.
	/// </summary>
	private void PurchaseCoinDoubler()
	{
		InventoryItem invItem = X.i.getInventoryItemWithPremiumID(ID_COIN_DOUBLER);
		PurchaseShopListItemWithID(ID_COIN_DOUBLER);
		invItem.buyBaseLevel(false);
		
		PlayerPrefs.SetInt("showStaticAds", 1);
	}
}
