using UnityEngine;
using System;

/// <summary>
/// Placed decoration. It stays active only if DecoShop.AddObject accepts it.
/// </summary>
public class DecoObject : MonoBehaviour {

    public string decoID;
    public Season season;

    void Start()
    {
        gameObject.SetActive(DecoShop.AddObject(this));
    }

}

[Serializable]
public class DecoShopItem
{
    /// <summary>
    /// Fields marked HideInInspector are runtime state and layout, not authored data.
    /// </summary>
    public bool inventoryItem = true;
    public Texture2D icon;
    public string id;
    public int costs;
    public int level;
    [HideInInspector]
    public bool bought;
    [HideInInspector]
    public bool isNew;
    [HideInInspector]
    public Rect rect;
    [HideInInspector]
    public Rect rectGroup;
}

[Serializable]
public class DecoCategory
{
    public AnimalType type;
    public DecoShopItem[] items;
    public Texture2D texTab;
    public Texture2D texTabH;
    public Texture2D texTabSelected;

    [HideInInspector]
    public Rect rect;
    [HideInInspector]
    public Rect rectMarker;
    [HideInInspector]
    public bool enabled;
    [HideInInspector]
    public Rect rectItemGroup;
    [HideInInspector]
    public int numNew;
}

/// <summary>
/// The deco items by category and level. An item becomes available once its level is reached
/// (item levels start at 1, as the player sees them; Progress.level starts at 0).
/// </summary>
public class DecoShop : MonoBehaviour
{
    public DecoCategory[] categories;

    static DecoShop instance;
    static System.Collections.Generic.List<DecoObject> objects = new System.Collections.Generic.List<DecoObject>();

    void Awake()
    {
        instance = this;
        objects.Clear();
    }

    /// <summary>
    /// Keeps the object and says whether it shows: its season is active and its deco, if any, is bought.
    /// </summary>
    public static bool AddObject(DecoObject _obj)
    {
        objects.Add(_obj);
        return IsShown(_obj);
    }

    static bool IsShown(DecoObject _obj)
    {
        return SeasonManager.IsSeasonActive(_obj.season) && (string.IsNullOrEmpty(_obj.decoID) || IsBought(_obj.decoID));
    }

    static bool IsBought(string _id)
    {
        ItemData item = Inventory.GetItemData(_id);
        return item != null && item.available;
    }

    /// <summary>
    /// Every item of a reached level becomes bought (and available in the inventory); those not
    /// bought before are new.
    /// </summary>
    public static void UpdateNew()
    {
        foreach (DecoCategory category in instance.categories)
        {
            category.numNew = 0;
            foreach (DecoShopItem item in category.items)
            {
                if (item.level <= Progress.level + 1 && !item.bought)
                {
                    item.isNew = !(item.inventoryItem && IsBought(item.id));
                    item.bought = true;
                    if (item.inventoryItem)
                        Inventory.AddItem(item.id);
                }
                if (item.isNew)
                    category.numNew++;
            }
        }

        foreach (DecoObject obj in objects)
        {
            if (obj != null)
                obj.gameObject.SetActive(IsShown(obj));
        }
    }

    /// <summary>
    /// The icons of the items that _level (Progress.level) brings.
    /// </summary>
    public static Texture2D[] GetNewItemsForLevel(int _level)
    {
        System.Collections.Generic.List<Texture2D> icons = new System.Collections.Generic.List<Texture2D>();
        foreach (DecoCategory category in instance.categories)
        {
            foreach (DecoShopItem item in category.items)
            {
                if (item.level == _level + 1)
                    icons.Add(item.icon);
            }
        }
        return icons.ToArray();
    }
}
