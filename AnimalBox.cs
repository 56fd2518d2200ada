/*
 * Manages one animal enclosure that houses at most one Animal, taken from a given instance, a
 * given prefab or an AnimalData variation, and tracks whether the empty box is cleaned.
 * UpdateVisibilities shows or hides equipment, dirt, trash bucket and inventory from the animal
 * and cleaned state, and most state changes call it afterwards. Inventory drags are passed to
 * every equipment piece and the animal, and drops are resolved by a raycast. Day events empty food
 * and water and apply the visible equipment's bonuses to the animal.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimalBox : MonoBehaviour
{
  public CameraTarget camPosition;
  public float equipmentFadeSpeed = 1.5f; //fade speed of equipment that gets clean
  public CameraTarget camStrokePosition;
  public BoxPosition readyPosition;
  public GameObject posBabies;
  public AnimalType animalType; //specifies which animals can be housed in this box. can be sepcific animall types or all.
  public BoxEquipment[] equipments;
  public List<BoxPosition> boxPositions = new List<BoxPosition>();
  public BoxEquipment trashBucket; //trash bucket found in box when cleaning &  sweeping
  public BoxDirt[] dirt;
  public LitterPile[] litterPiles; //removable litter piles after sweeping
  public GameObject clipboard;
  public WaterHose waterHose;
  public CameraTarget camPositionLeave;
  public GameObject todoMarker; //floating marker for boxes with todos

  /// <summary>
  /// Null while the box is empty; AddAnimal sets it and RemoveAnimal destroys the instance and
  /// clears it.
  /// </summary>
  public Animal animal { get; protected set; } //animal added to this box
  public bool cleaned { get; protected set; }
  private int itemDropLayer;
  private Babies babies;
  private BoxEquipment litter;


  private void Start()
  {
    if (equipments == null)
    {
      // Without an equipment array the component removes itself, so none of the setup below runs.
      Destroy(this);
      return;
    }

    cleaned = true; //cleanded by default

    for (int i = 0; i < equipments.Length; i++)
    {
      equipments[i].SetBox(this);
      // If several litter equipments exist, the last one becomes the litter used by the charge and
      // animator methods.
      if (equipments[i].type == BoxEquipmentType.litter) { litter = equipments[i]; }
    }

    trashBucket.SetBox(this);
    trashBucket.gameObject.SetActive(false);
    if (clipboard != null) { clipboard.SetActive(false); }
    // Turns the layer index into a single-bit mask for the drop raycast; e.g. layer 9 gives 1 << 9
    // = 512.
    itemDropLayer = 1 << LayerMask.NameToLayer("item_reciever");
    enabled = false;
    SetTodo(false);
  }


  public void OnLeave()
  {
    BoxCollider collider = GetComponent<BoxCollider>();
    if (collider != null) { collider.enabled = true; }

    waterHose.Show(false, false);
    // The parameterless overload clears the drag state on every equipment and the animal.
    OnItemDrop(); //cancel item drag of all equipments
    UpdateVisibilities();
  }


  public void OnEnter()
  {
    BoxCollider collider = GetComponent<BoxCollider>();
    // The collider is off while the player is inside the box and is turned back on in OnLeave.
    if (collider != null) { collider.enabled = false; }

    CamControl.EnableScrolling(false);
    if (animal != null) { animal.OnEnter(); }
    UpdateVisibilities();
    SetTodo(false);
  }


  public void OnCamAtBox()
  {
  }


  //---Animals--------------------------------------------------------
  //creates a new animal with the given variation in this box
  public bool AddAnimal(AnimalInfo _data)
  {
    // An existing instance is reused and reactivated instead of creating a new object.
    if (_data.instance) //animal instance exists
    {
      AddAnimal(_data.instance);
      _data.instance.gameObject.SetActive(true);
      return true;
    }

    GameObject newAnimal;

    if (_data.prefab == null) //no predefined gameobject -> get gameobject from animaldata
    {
      GameObject[] prefabs = AnimalData.GetVariations(_data.animalType);
      if (prefabs == null) { Debug.LogError("AddAnimal: no " + _data.animalType.ToString() + " variation found"); return false; }
      // Variation is an index into the type's prefab array; e.g. variation 3 with 3 prefabs fails,
      // since valid indexes are 0 to 2.
      if (_data.variation >= prefabs.Length) { Debug.LogError("AddAnimal: variation " + _data.variation.ToString() + " not found in " + _data.animalType.ToString() + "s"); return false; }

      newAnimal = Instantiate(prefabs[_data.variation]);
    }
    else { newAnimal = Instantiate(_data.prefab); } //use predefined gameobject

    if (newAnimal == null) { Debug.LogError("AddAnimal: create instance failed"); return false; }

    animal = newAnimal.GetComponent<Animal>();
    // An object without an Animal component is destroyed, and the box is left without an animal.
    if (animal == null) { Debug.LogError("AddAnimal: component missing in " + newAnimal.ToString()); Destroy(newAnimal); return false; }

    animal.SetData(_data);
    AddAnimal(animal);

    return true;
  }


  public void AddAnimal(Animal _animal)
  {
    // The animal is set first because SetCleaned forces cleaned to true while an animal is present
    // and SetBabies reads the animal's baby prefab.
    animal = _animal;
    _animal.SetBox(this);
    SetCleaned(true);
    UpdateVisibilities();
    if (clipboard != null) { clipboard.SetActive(true); }
    SetBabies(animal.affliction);
    Debug.Log(animalType.ToString() + " added to box " + name);
  }


  public void RemoveAnimal()
  {
    if (animal != null)
    {
      Destroy(animal.gameObject);
      animal = null;
      // Runs after animal is cleared, so the box now counts as dirty.
      SetCleaned(false);

      for (int i = 0; i < equipments.Length; i++) //reset equipment charges
      {
        if (equipments[i].type != BoxEquipmentType.litter || equipments[i].type != BoxEquipmentType.food || equipments[i].type != BoxEquipmentType.water) { equipments[i].SetCharge(0); }
      }

      // Box interaction is only told when this is the box currently being viewed.
      if (ParkManager.actAnimalBox == this) { BoxInteraction.OnAnimalRemoved(); }
    }

    // Babies and clipboard are removed even when no animal was present.
    if (babies != null) { Destroy(babies.gameObject); babies = null; }
    if (clipboard != null) { clipboard.SetActive(false); }
    UpdateVisibilities();
  }


  public void OnNewDay()
  {
    if (animal != null) { animal.OnNewDay(); }
  }


  public void OnDayFinished()
  {
    if (animal != null) { animal.OnDayFinished(); }

    for (int i = 0; i < equipments.Length; i++)
    {
      switch (equipments[i].type)
      {
        case BoxEquipmentType.food:
        // Food and water are emptied after every day; litter only when an animal is housed and its
        // charge is positive.
        case BoxEquipmentType.water: equipments[i].SetCharge(0); break;
        case BoxEquipmentType.litter:
          if (animal != null && equipments[i].GetCharge() > 0) { equipments[i].SetCharge(0); }
          break;
      }

      // Bonuses come only from visible equipment and only reach a present animal.
      if (equipments[i].gameObject.activeInHierarchy && animal != null)
      {
        if (equipments[i].healthBonus > 0) { animal.AddHealth(equipments[i].healthBonus); }
        if (equipments[i].wellnessBonus > 0) { animal.AddWellness(equipments[i].wellnessBonus); }

        // Weight bonuses apply only while the result stays on its side of 0.5; e.g. weight 0.8
        // with overweight bonus 0.1 drops to 0.7, but 0.55 stays because 0.45 is not above 0.5.
        if (equipments[i].weightBonusOverweight > 0 && animal.weight - equipments[i].weightBonusOverweight > 0.5f) { animal.AddWeight(-equipments[i].weightBonusOverweight); }
        // e.g. weight 0.3 with underweight bonus 0.1 rises to 0.4, while 0.45 stays because 0.55
        // is not below 0.5.
        if (equipments[i].weightBonusUnderweight > 0 && animal.weight + equipments[i].weightBonusUnderweight < 0.5f) { animal.AddWeight(equipments[i].weightBonusUnderweight); }
      }
    }

    SetTodo(false);
  }


  //-----------------------------------------------------------
  public void AddPosition(BoxPosition _pos)
  {
    boxPositions.Add(_pos);
  }


  public void RemovePosition(BoxPosition _pos)
  {
    boxPositions.Remove(_pos);
  }


  public void Reset()
  {
    RemoveAnimal();
    for (int i = 0; i < equipments.Length; i++) { equipments[i].Reset(); }
  }


  //------------------------------------------------------------
  public void OnItemDrag(ItemData _item) //called by inventory
  {
    for (int i = 0; i < equipments.Length; i++) { equipments[i].OnItemDrag(_item); }
    if (animal != null) { animal.OnItemDrag(_item); }
  }


  public void OnItemDrop() //called from inventory when fed
  {
    for (int i = 0; i < equipments.Length; i++) { equipments[i].OnItemDrag(null); }
    if (animal != null) { animal.OnItemDrag(null); }
  }


  public bool OnItemDrop(ItemData _item, Vector2 _position) //called from inventory when fed
  {
    // The screen position is truncated to whole pixels and only objects on the item receiver layer
    // can be hit.
    GameObject obj = ClickRayCast.GetObjectUnderPoint((int)_position.x, (int)_position.y, itemDropLayer);
    if (obj != null)
    {
      // Equipment is checked before the animal, and the drag state is cleared on every path before
      // returning.
      BoxEquipment equipment = obj.GetComponentInParent<BoxEquipment>();
      if (equipment != null) { bool success = equipment.OnItem(_item, false); OnItemDrop(); return success; }

      Animal animal = obj.GetComponentInParent<Animal>();
      if (animal != null) { bool success = animal.OnItem(_item); OnItemDrop(); return success; }
    }
    OnItemDrop();

    return false;
  }


  public bool IsFoodAvailable()
  {
    for (int i = 0; i < equipments.Length; i++)
      if (equipments[i].type == BoxEquipmentType.food) { return equipments[i].charge > 0; }
    return false;
  }


  public bool IsWaterAvailable()
  {
    for (int i = 0; i < equipments.Length; i++)
      if (equipments[i].type == BoxEquipmentType.water) { return equipments[i].charge > 0; }
    return false;
  }


  public void UpdateVisibilities()
  {
    int litterCharge = GetLitterCharge();

    // Dirt piles show only in an empty box that is not cleaned.
    for (int i = 0; i < dirt.Length; i++) { dirt[i].gameObject.SetActive(animal == null && !cleaned); }

    if (animal != null || cleaned) { trashBucket.gameObject.SetActive(false); }
    else { trashBucket.gameObject.SetActive(litterCharge >= 0); }

    for (int i = 0; i < equipments.Length; i++) //active: litter, animal present, cleaned
    {
      // Litter stays visible in every state; other equipment only with an animal or a cleaned box.
      if (equipments[i].type == BoxEquipmentType.litter) { equipments[i].gameObject.SetActive(true); }
      else { equipments[i].gameObject.SetActive(animal != null || cleaned); }
    }

    //update inventory
    if (ParkManager.actAnimalBox == this)
    {
      if (animal == null) //empty box
      {
        // The inventory is reopened for the viewed box once it is empty and cleaned; other cases
        // leave it as it is.
        if (cleaned) { Inventory.Show(true); } //show inventory if box cleaned
      }
    }
  }


  public void SetCleaned(bool _cleaned)
  {
    // A box with an animal counts as cleaned whatever is passed.
    cleaned = _cleaned || animal != null;
    UpdateVisibilities();
  }


  public void SetLitterAnimatorActive(bool _active)
  {
    // litter is assigned in Start, so these two methods need Start to have run and found a litter
    // equipment.
    litter.EnableAnimator(_active);
  }


  public int GetLitterCharge()
  {
    return litter.charge;
  }


  public bool OnCleaned() //called from boxdirt when task finished
  {
    for (int i = 0; i < dirt.Length; i++) //are all dirt piles cleaned?
    {
      // Any still visible dirt pile ends the check; e.g. with three piles and one left, false is
      // returned and nothing changes.
      if (dirt[i].gameObject.activeInHierarchy) { return false; }
    }

    for (int i = 0; i < litterPiles.Length; i++) { litterPiles[i].Restore(true); }
    SetCleaned(true);
    ActionCounter.OnAction(ActionType.cleanBox, animalType);
    return true;
  }


  public bool OnLitterRemoved()
  {
    // Each removed pile adds one charge to the trash bucket, even while other piles remain.
    trashBucket.SetCharge(trashBucket.GetCharge() + 1);

    // Sweeping completes only once every litter pile is fading out.
    for (int i = 0; i < litterPiles.Length; i++) { if (!litterPiles[i].fadeOut) { return false; } }

    //reset litter scale
    litter.SetCharge(-1);
    // The litter is set to -1 and disabled while the piles are restored; -1 hides the trash bucket
    // and makes IsActionDone count sweeping as done.
    litter.enabled = false;
    //restore litter scale
    for (int i = 0; i < litterPiles.Length; i++) { litterPiles[i].Restore(false); }
    litter.enabled = true;

    UpdateVisibilities();
    ActionCounter.OnAction(ActionType.sweepBox, animalType);
    return true;
  }


  public bool IsHoseVisible()
  {
    return waterHose.IsVisible();
  }


  public bool IsDecoPresent(string _id)
  {
    for (int i = 0; i < equipments.Length; i++)
    {
      if (_id.Equals(equipments[i].decoID)) { return true; }
    }

    return false;
  }


  //check if a box action ist either not possible or already done
  public bool IsActionDone(ActionType _type)
  {
    // Each case returns true when the action cannot apply or is already complete; e.g. giving food
    // to an empty box counts as done.
    switch (_type)
    {
      case ActionType.cleanBox: return animal != null || cleaned;
      case ActionType.sweepBox: return animal != null || litter.GetCharge() != 0;
      // Medication is still needed only for a present animal with an affliction of 0 or more and
      // no medication units.
      case ActionType.giveMedication: return animal == null || animal.affliction < 0 || animal.numMedication > 0;
      case ActionType.giveLitter: return animal == null || litter.GetCharge() > 0;
      case ActionType.giveFood: return animal == null || IsFoodAvailable();
      case ActionType.giveWater: return animal == null || IsWaterAvailable();
      default: return true;
    }
  }


  public void SetTodo(bool _todo)
  {
    // A marker can always be hidden, but it is shown only for boxes other than the one being
    // viewed.
    if (ParkManager.actAnimalBox != this || !_todo) //hide todo marker when box is actual box
    {
      if (todoMarker != null) { todoMarker.SetActive(_todo); }
    }
  }


  //-------------------------------------------------------
  public bool SetBabies(int _affliction)
  {
    // Babies appear only for a negative affliction that AnimalData counts as a pregnancy.
    if (_affliction >= 0 || !AnimalData.IsAfflictionPregnancy(_affliction)) { return false; }
    if (animal == null || animal.prefabBabies == null || posBabies == null) { return false; }

    // One babies instance is kept; repeated calls return true without creating another.
    if (babies == null) //create instance
    {
      GameObject inst = Instantiate(animal.prefabBabies);
      babies = inst.GetComponent<Babies>();
      babies.Init(this, animal.matBabies);
      inst.transform.SetParent(transform);
      // The babies take the marker object's local position under the box and its world rotation.
      inst.transform.localPosition = posBabies.transform.localPosition;
      inst.transform.rotation = posBabies.transform.rotation;
      inst.SetActive(true);
    }

    return true;
  }


  public bool IsBabies(GameObject _obj)
  {
    return babies != null ? _obj == babies.gameObject : false;
  }


  public void OnTapBabies()
  {
    // babies must exist here; BabiesAnimatorEvents calls OnWatchBabiesDone when the watch state
    // ends.
    babies.OnTap();
    Inventory.Show(false);
    CamControl.SetState(CamState.babies, babies.camPosition);
  }


  public void OnWatchBabiesDone()
  {
    Inventory.Show(true);
    CamControl.SetState(CamState.box, camPosition);
  }
}
