// Stand-in for the in-game store library (namespace Store) of the maker's partners, which we can't get:
// IngameStore (a scene component whose products give the coin prices) keeps the coin balance and the
// owned products in PlayerPrefs ("store_coins", "store_owned" = ids joined by '|'); IngameStoreUI
// (a scene component) draws the store window on one product with GUI, in screen pixels.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Store
{
  public delegate void IngameStorePurchaseDelegate(string _id);

  [Serializable]
  public class StoreProduct
  {
    public string id;
    public int coins;
    public string title;
  }

  public class IngameStore : MonoBehaviour
  {
    public StoreProduct[] products;

    public static IngameStorePurchaseDelegate BuyWithCoinsCallback;
    public static IngameStorePurchaseDelegate PurchaseCallback;

    private const string keyCoins = "store_coins", keyOwned = "store_owned";
    private static IngameStore instance;

    void Awake()
    {
      instance = this;
    }

    internal static StoreProduct GetProduct(string id)
    {
      return instance == null ? null : Array.Find(instance.products, p => p.id == id);
    }

    public static void AddCoins(int coins)
    {
      PlayerPrefs.SetInt(keyCoins, GetCoins() + coins);
    }

    public static int GetCoins()
    {
      return PlayerPrefs.GetInt(keyCoins, 0);
    }

    private static List<string> GetOwned()
    {
      return new List<string>(PlayerPrefs.GetString(keyOwned, "").Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries));
    }

    public static bool IsOwned(string id)
    {
      return GetOwned().Contains(id);
    }

    private static void SetOwned(string id)
    {
      List<string> owned = GetOwned();
      owned.Add(id);
      PlayerPrefs.SetString(keyOwned, string.Join("|", owned));
    }

    /// <summary>Hands every owned product to PurchaseCallback again (after a load); no popup here.</summary>
    public static void NotifyIAPs(bool _showPopup)
    {
      foreach (string id in GetOwned())
        if (PurchaseCallback != null) PurchaseCallback(id);
    }

    public static bool BuyWithCoins(string id)
    {
      StoreProduct product = GetProduct(id);
      if (product == null || IsOwned(id))
      {
        Debug.Log("Store: " + id + (product == null ? " is no product" : " already owned"));
        return false;
      }
      if (GetCoins() < product.coins)
      {
        Debug.Log("Store: not enough coins for " + id);
        return false;
      }
      AddCoins(-product.coins);
      SetOwned(id);
      Debug.Log("Store: bought " + id + " for " + product.coins + " coins");
      if (BuyWithCoinsCallback != null) BuyWithCoinsCallback(id);
      if (PurchaseCallback != null) PurchaseCallback(id);
      return true;
    }

    public static void BuyWithBilling(string id)
    {
      Billing.Buy(id, (paidId, paid) =>
      {
        if (!paid) return;
        if (!IsOwned(paidId)) SetOwned(paidId);
        if (PurchaseCallback != null) PurchaseCallback(paidId);
      });
    }
  }

  public class IngameStoreUI : MonoBehaviour
  {
    public int guiDepth = -100;

    private static string productId;
    private static bool visible;

    public static void Show(string id)
    {
      Debug.Log("Store: Show " + id);
      productId = id;
      visible = true;
    }

    public static void Hide()
    {
      visible = false;
    }

    public static bool IsVisible()
    {
      return visible;
    }

    void OnGUI()
    {
      if (!visible) return;
      GUI.depth = guiDepth;
      float w = Screen.width * 0.6f, h = Screen.height * 0.6f, x = (Screen.width - w) / 2, y = (Screen.height - h) / 2;
      float line = h / 6;
      GUI.Box(new Rect(x, y, w, h), "Store");
      StoreProduct product = IngameStore.GetProduct(productId);
      GUI.Label(new Rect(x, y + line, w, line), product != null && !string.IsNullOrEmpty(product.title) ? product.title : productId);
      GUI.Label(new Rect(x, y + line * 2, w, line), product != null ? "Price: " + product.coins + " coins" : "not available");
      GUI.Label(new Rect(x, y + line * 3, w, line), "Your coins: " + IngameStore.GetCoins());
      float bw = w / 3;
      if (GUI.Button(new Rect(x, y + line * 5, bw, line), "Buy with coins") && IngameStore.BuyWithCoins(productId)) Hide();
      if (GUI.Button(new Rect(x + bw, y + line * 5, bw, line), "Buy")) IngameStore.BuyWithBilling(productId);
      if (GUI.Button(new Rect(x + bw * 2, y + line * 5, bw, line), "Close")) Hide();
    }
  }
}
