using UnityEngine;

public class StoreManager {
    // Reference to the AdsManager
    private AdsManager ads;

    public delegate void OnPurchaseCallback(bool success);
    private OnPurchaseCallback purchaseCallback;

    // Item ID to remove ads for ever
    private string REMOVE_ADS_ID = "com.zenvalin.kakaataka.removeadsforever";

    // Protected constructor for Singleton Pattern
    protected StoreManager() {
        
    }

    // Singleton Pattern implementation
    private static StoreManager _instance = null;
    public static StoreManager Instance {
        get {
            if (_instance == null) {
                _instance = new StoreManager();
                // Init runs once, on first access, so the Unibill handlers are subscribed only
                // once.
                _instance.Init();
            }

            return _instance;
        }
    }

    // Initialise Unibills inApp purchasing
    public void Init() {
        // Save a reference to the AdsManager singleton
        ads = AdsManager.Instance;

        // Subscribe to delegates
        Unibiller.onBillerReady += OnBillerReady;
        Unibiller.onPurchaseComplete += OnPurchaseComplete;
        Unibiller.onPurchaseFailed += OnPurchaseFailed;
        Unibiller.onTransactionsRestored += OnTransactionsRestored;

        // Handlers are subscribed before initialising so no early event is missed.
        Unibiller.Initialise();
    }

    private void DoCallback(bool success) {
        // Results are dropped when no listener is set; only the last listener given is called.
        if (purchaseCallback != null) {
            purchaseCallback(success);
        }
    }

    // Catch the onBillerReady message from Unibill
    private void OnBillerReady(UnibillState state) {
        
    }

    // Catch the onPurchaseComplete message from Unibill
    private void OnPurchaseComplete(PurchasableItem item) {
        // Ads are removed for any completed purchase, whichever item it is.
        ads.RemoveAds();
        DoCallback(true);
    }

    // Catch the onPurchaseFailed message from Unibill
    private void OnPurchaseFailed(PurchasableItem item) {
        DoCallback(false);
    }

    // Catch the onTransactionsRestored message from Unibill
    private void OnTransactionsRestored(bool success) {
        if (success) {
            ads.RemoveAds();
            DoCallback(true);
        } else {
            // A failed restore falls through to buying the item, so RestorePurchase can also open
            // a purchase.
            Unibiller.initiatePurchase(REMOVE_ADS_ID, string.Empty);
        }
    }

    // Handler for when the user tries to buy remove ads and has already purchased
    private void AdsAlreadyRemoved() {
        ads.RemoveAds();
        DoCallback(true);
    }

    // Removes interstitial ads (if any) purchases remove ad IAP (if not already purchased).
    public void PurchaseAdRemoval() {
        // A positive local purchase count means the item is already owned, so ads are turned off
        // and success reported without contacting the store.
        int c = Unibiller.GetPurchaseCount(REMOVE_ADS_ID);

        if (c > 0) {
            AdsAlreadyRemoved();
            return;
        }

        // Buying first restores transactions; OnTransactionsRestored starts the real purchase only
        // if restoring fails.
        Unibiller.restoreTransactions();
    }

    public void RestorePurchase() {
        Unibiller.restoreTransactions();
    }

    public void SetPurchaseCallback(OnPurchaseCallback callback) {
        purchaseCallback = callback;
    }

    public string GetItemPrice() {
        return Unibiller.GetPurchasableItemById(REMOVE_ADS_ID).localizedPriceString;
    }
}
