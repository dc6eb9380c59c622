// Stand-in for the Soomla store plug-in (Soomla.Store): the asset types that StoreAssets builds, and a
// market that always answers unpaid, a frame later: a buy of a known item is cancelled, a restore
// finishes with nothing; an unknown item id is an error.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Soomla.Store {
    public interface IStoreAssets {
        int GetVersion();
        VirtualCurrency[] GetCurrencies();
        VirtualGood[] GetGoods();
        VirtualCurrencyPack[] GetCurrencyPacks();
        VirtualCategory[] GetCategories();
        NonConsumableItem[] GetNonConsumableItems();
    }

    public class VirtualItem {
        public string Name, Description, ItemId;
    }

    public class PurchasableVirtualItem : VirtualItem {
        public PurchaseType PurchaseType;
    }

    public class NonConsumableItem : PurchasableVirtualItem {
        public NonConsumableItem(string name, string description, string itemId, PurchaseType purchaseType) {
            Name = name;
            Description = description;
            ItemId = itemId;
            PurchaseType = purchaseType;
        }
    }

    public class VirtualCurrency : VirtualItem {
    }

    public class VirtualGood : PurchasableVirtualItem {
    }

    public class VirtualCurrencyPack : PurchasableVirtualItem {
    }

    public class VirtualCategory {
    }

    public class PurchaseType {
    }

    public class PurchaseWithMarket : PurchaseType {
        public MarketItem MarketItem;

        public PurchaseWithMarket(MarketItem marketItem) {
            MarketItem = marketItem;
        }
    }

    public class MarketItem {
        public enum Consumable { NONCONSUMABLE, CONSUMABLE, SUBSCRIPTION }

        public string ProductId;
        public Consumable consumable;
        public double Price;

        public MarketItem(string productId, Consumable consumable, double price) {
            ProductId = productId;
            this.consumable = consumable;
            Price = price;
        }
    }

    public class VirtualItemNotFoundException : Exception {
        public VirtualItemNotFoundException(string itemId) : base("no virtual item " + itemId) {
        }
    }

    // The store's object in the scene: hands the market's answers to the listeners a frame later.
    public class StoreEvents : MonoBehaviour {
        public static Action<PurchasableVirtualItem> OnMarketPurchase = delegate { };
        public static Action<PurchasableVirtualItem> OnMarketPurchaseCancelled = delegate { };
        public static Action<bool> OnRestoreTransactionsFinished = delegate { };
        internal static readonly List<Action> answers = new List<Action>();
        Action[] due = new Action[0];

        // What was asked before this frame is answered on the next.
        void Update() {
            foreach (Action answer in due) answer();
            due = answers.ToArray();
            answers.Clear();
        }
    }

    public static class SoomlaStore {
        internal static IStoreAssets assets;

        public static void Initialize(IStoreAssets storeAssets) {
            assets = storeAssets;
            StoreEvents.answers.Clear();
            new GameObject("StoreEvents").AddComponent<StoreEvents>();
        }

        public static void RestoreTransactions() {
            // The finish here always reports true, whatever happened; Soomla passes on the
            // market's own result.
            StoreEvents.answers.Add(() => StoreEvents.OnRestoreTransactionsFinished(true));
        }
    }

    public static class StoreInventory {
        public static void BuyItem(string itemId) {
            // Only non-consumable items are searched here, so the id of a good or currency pack
            // throws. Soomla looks an id up among all its virtual items.
            PurchasableVirtualItem item = SoomlaStore.assets == null ? null
                : SoomlaStore.assets.GetNonConsumableItems().FirstOrDefault(i => i.ItemId == itemId);
            if (item == null) throw new VirtualItemNotFoundException(itemId);
            StoreEvents.answers.Add(() => StoreEvents.OnMarketPurchaseCancelled(item));
        }
    }
}
