using Soomla.Store;
/// <summary>
/// This class defines our game's economy and the assets that can be used/bought in the game.
/// </summary>
public class StoreAssets : IStoreAssets {
	
	/** Static Final Members **/
	
	public static NonConsumableItem NO_ADDS_NONCONS = new NonConsumableItem("Remove Ads" ,"Remove all Ads" ,"removeads" , new Soomla.Store.PurchaseWithMarket(new MarketItem("removeads", MarketItem.Consumable.NONCONSUMABLE, 0.99)));

	/** IStoreAssets Implementation **/

	public int GetVersion() {
		// Asset version reported to Soomla; raise it when the asset definitions change.
		return 0;
	}

	public Soomla.Store.VirtualCurrency[] GetCurrencies() {
		return new Soomla.Store.VirtualCurrency[]{};
	}

	public Soomla.Store.VirtualGood[] GetGoods() {
		return new Soomla.Store.VirtualGood[]{};
	}

	public Soomla.Store.VirtualCurrencyPack[] GetCurrencyPacks() {
		return new Soomla.Store.VirtualCurrencyPack[]{};
	}

	public Soomla.Store.VirtualCategory[] GetCategories() {
		return new Soomla.Store.VirtualCategory[]{};
	}

	public Soomla.Store.NonConsumableItem[] GetNonConsumableItems() {
		// Ad removal is the only asset sold; its market id must match the store's product id.
		return new NonConsumableItem[] {NO_ADDS_NONCONS};
	}
}
