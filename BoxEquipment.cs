using UnityEngine;

/// <summary>
/// Food, water or litter container, deco slot (sleep, deco) or trash bucket of a box. charge counts
/// the units filled in, up to ParkManager.maxBucketCharge (litter: 0 needs litter, -1 swept; trash:
/// the litter piles thrown in). A placed deco gives its bonuses every night.
/// </summary>
public class BoxEquipment : MonoBehaviour
{
  public BoxEquipmentType type;
  public int charge; //units filled in, the scene's value is the start
  public GameObject fill; //visible content, scaled by charge (optional)
  public Transform decoSlot; //where a deco is placed, default this transform
  public GameObject dragMarker; //shown while a dragged item fits (optional)
  public string decoID = string.Empty; //placed deco item, empty: none

  public AnimalBox box { get; protected set; }
  public GameObject decoObject { get; protected set; } //placed deco instance
  public float healthBonus { get; protected set; }
  public float wellnessBonus { get; protected set; }
  public float weightBonusOverweight { get; protected set; }
  public float weightBonusUnderweight { get; protected set; }

  private Vector3 fillScale;
  private float fillShown = -1f; //fill amount shown, -1: show the charge at once


  private void Awake()
  {
    if (fill != null) { fillScale = fill.transform.localScale; }
    if (dragMarker != null) { dragMarker.SetActive(false); }
  }


  //shown again (or the litter after sweeping): no fade
  private void OnEnable()
  {
    fillShown = -1f;
  }


  //the fill fades to the charge
  private void Update()
  {
    if (fill == null) { return; }

    float target = Mathf.Max(charge, 0) / (float)ParkManager.instance.maxBucketCharge;
    fillShown = fillShown < 0f ? target : Mathf.MoveTowards(fillShown, target, box.equipmentFadeSpeed * Time.deltaTime);
    fill.transform.localScale = new Vector3(fillScale.x, fillScale.y * fillShown, fillScale.z);
    fill.SetActive(fillShown > 0f);
  }


  public void SetBox(AnimalBox _box)
  {
    box = _box;
  }


  public int GetCharge()
  {
    return charge;
  }


  public void SetCharge(int _charge)
  {
    charge = Mathf.Clamp(_charge, -1, ParkManager.instance.maxBucketCharge);
  }


  /// <summary>
  /// The right item fills one unit or places its deco; unless loading it is counted and the animal
  /// gains. A wrong item, a full container or the deco already placed is refused.
  /// </summary>
  public bool OnItem(ItemData _item, bool _loading)
  {
    if (_item == null || !Fits(_item)) { return false; }

    if (Inventory.IsItemTypeDeco(_item.type))
    {
      PlaceDeco(_item, _loading);
      if (!_loading)
      {
        Inventory.Reload(); //inUse markers
        ActionCounter.OnAction(ActionType.placeDeco, box.animalType);
      }
      return true;
    }

    SetCharge(Mathf.Max(charge, 0) + 1);
    if (_loading) { return true; }

    Animal animal = box.animal;
    ParkManager pm = ParkManager.instance;
    switch (_item.type)
    {
      case ItemType.food:
        if (animal != null) { animal.AddWeight(pm.weightOnFood); animal.AddWellness(pm.wellnessOnFood); }
        ActionCounter.OnAction(ActionType.giveFood, box.animalType);
        break;
      case ItemType.water:
        if (animal != null) { animal.AddWellness(pm.wellnessOnWater); }
        ActionCounter.OnAction(ActionType.giveWater, box.animalType);
        break;
      case ItemType.litter:
        if (animal != null) { animal.AddWellness(pm.wellnessOnLitter); }
        ActionCounter.OnAction(ActionType.giveLitter, box.animalType);
        break;
    }
    return true;
  }


  public void OnItemDrag(ItemData _item) //null: drag ended
  {
    if (dragMarker != null) { dragMarker.SetActive(_item != null && Fits(_item)); }
  }


  public void Reset()
  {
    charge = 0;
    RemoveDeco();
  }


  public void EnableAnimator(bool _enable)
  {
    Animator anim = GetComponentInChildren<Animator>();
    if (anim != null) { anim.enabled = _enable; }
  }


  //would this equipment take the item now?
  private bool Fits(ItemData _item)
  {
    BoxEquipmentType target;
    switch (_item.type)
    {
      case ItemType.food:
      case ItemType.deco_food: target = BoxEquipmentType.food; break;
      case ItemType.water:
      case ItemType.deco_water: target = BoxEquipmentType.water; break;
      case ItemType.litter: target = BoxEquipmentType.litter; break;
      case ItemType.deco_sleep: target = BoxEquipmentType.sleep; break;
      case ItemType.deco_std: target = BoxEquipmentType.deco; break;
      default: return false;
    }

    if (type != target) { return false; }
    if (Inventory.IsItemTypeDeco(_item.type)) { return decoID != _item.id; }
    return charge < ParkManager.instance.maxBucketCharge;
  }


  private void PlaceDeco(ItemData _item, bool _loading)
  {
    RemoveDeco();

    decoObject = Instantiate(_item.prefab);
    decoObject.transform.SetParent(decoSlot != null ? decoSlot : transform);
    decoObject.transform.localPosition = Vector3.zero;
    decoObject.transform.localRotation = Quaternion.identity;
    decoObject.SetActive(true);

    BoxPosition pos = decoObject.GetComponent<BoxPosition>();
    if (pos != null && !_loading) { pos.OnPlaced(); }

    decoID = _item.id;
    healthBonus = _item.healthBonus;
    wellnessBonus = _item.wellnessBonus;
    weightBonusOverweight = _item.weightBonusOverweight;
    weightBonusUnderweight = _item.weightBonusUnderweight;
  }


  private void RemoveDeco()
  {
    if (decoObject != null)
    {
      //the animal must not walk to it any more
      BoxPosition pos = decoObject.GetComponent<BoxPosition>();
      if (pos != null) { box.RemovePosition(pos); }
      Destroy(decoObject);
    }

    decoObject = null;
    decoID = string.Empty;
    healthBonus = 0f;
    wellnessBonus = 0f;
    weightBonusOverweight = 0f;
    weightBonusUnderweight = 0f;
  }
}
