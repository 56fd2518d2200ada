using UnityEngine;

/// <summary>
/// One inventory item: food, water, litter, a snack, a medicine or a deco for the box equipment.
/// </summary>
[System.Serializable]
public class ItemData
{
  public string id;
  public ItemType type;
  public Inventory.ItemTab tab;
  public AnimalType[] animals; //animals the item is for, AnimalType.all for every animal
  public bool free; //available from the start
  [HideInInspector] public bool available;
  [HideInInspector] public bool highlight; //tutorial highlight
  [HideInInspector] public bool inUse; //deco placed in the actual box
  public Sprite sprite;
  public AudioClip soundDrop; //optional, else the inventory's drop sound
  public ItemFlurryType flurryType;

  //snacks and medicine: gained at once; deco: health and wellness gained every night
  public float weightBonus;
  public float wellnessBonus;
  public float healthBonus;

  //deco: the object placed and the nightly weight bonuses towards 0.5
  public GameObject prefab;
  public float weightBonusOverweight;
  public float weightBonusUnderweight;
}
