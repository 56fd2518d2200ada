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
