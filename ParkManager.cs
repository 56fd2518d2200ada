/*
 * Runs the zoo's animal houses through one shared instance. It tracks which animal types are
 * unlocked, moves the player into and out of boxes, and on each animal event picks either a
 * delivery of a new animal or an adoption request for a healthy one. The static methods share
 * static state: the open box, the pending new animal, the transporter and the request indices.
 * They all reach the houses through instance, so Awake must have run first. A delivery goes from
 * StartTransporter or StartSpecialTransporter through CreateTransporter, OnTransporterArrived and
 * OnAccommodationAccepted into AddAnimal. A request goes from StartRequest or ForceRequest through
 * ShowRequest to OnRequestAccepted.
 */
using UnityEngine;

public class ParkManager : ISavedata
{
  //--Members-------------------------------------------------
  public int                                        xpPerDay;                           ///< xp gained per day and animal
  public int                                        moneyPerDay;                        ///< money gained per day and animal

  /// <summary>
  /// Order matters: saved box data and the request indices find houses and boxes by position, so
  /// reordering houses or their boxes changes where a saved entry or request lands.
  /// </summary>
  public AnimalHouse[]                              houses;                             ///< animal houses

  //-prefabs-----------------------------------------------
  public GameObject                                 prefabTransporter;

  //-sounds------------------------------------------------
  public AudioClip                                  soundZoo;
  /// <summary>
  /// soundZoo plays when a request starts; soundTransporter plays when a delivered animal becomes
  /// ready.
  /// </summary>
  public AudioClip                                  soundTransporter;

  //-access-----------------------------------------------
  public static AnimalDelivery                      transporter;                        ///< access

  //--attributes-------------------------------------------
  AnimalBox                                         newAnimalBox;
  public float                                      animalWeightLossPerNight = 0.2f;
  public float                                      animalWellnessLossPerNight = 0.2f;
  public float                                      weightOnFood = 0.1f;                ///< weight [%] gained by one unit
  public float                                      wellnessOnWater = 0.1f;             ///< wellness [%] gained by one unit
  public float                                      wellnessOnFood = 0.1f;              ///< wellness [%] gained by one unit
  public float                                      wellnessOnLitter = 0.1f;            ///< wellness [%] gained by one unit
  /// <summary>
  /// Compared with &gt;=, so an animal at exactly this value qualifies; AnimalReadyForAdoption also
  /// needs health above 0.99.
  /// </summary>
  public float                                      minAnimalConditionForOK = 0.9f;     ///< animals have to have a higher condition to be auto adopted
  public int                                        maxBucketCharge = 10;

  /// <summary>
  /// -1 means no request is pending; StartAnimalEvent tests this field and IsRequestActive tests
  /// requestedBox, and every place that sets one also sets the other.
  /// </summary>
  int                                               requestedHouse;                     ///< house of that animal type we want an animal of
  int                                               requestedBox;                       ///< box of that specific animal we want
  int                                               requestedTextID;                    ///< text index
  public static string                              requestedText { get; protected set; }            ///< text with animal name
  public static int                                 requestPic { get; protected set; }               ///< index for random pic

  /// <summary>
  /// Set in Awake; every static method reaches houses through it.
  /// </summary>
  public static ParkManager                         instance;
  /// <summary>
  /// The box the camera is in, or null; EnterBox sets it and OnLeaveBox clears it.
  /// </summary>
  public static AnimalBox                           actAnimalBox { get; protected set; }
  public static AnimalHouse                         actAnimalHouse { get; protected set; }
  /// <summary>
  /// The animal waiting to arrive by transporter. While set, it blocks new animal events and new
  /// special transporters until it is accepted or the day ends.
  /// </summary>
  public static AnimalInfo                          newAnimal { get; protected set; }
  /// <summary>
  /// Indexed by the integer value of AnimalType; a false entry locks that type unless the full
  /// version is active.
  /// </summary>
  static bool[]                                     animalAvailable;
  /// <summary>
  /// Each counter grows with its own kind of event and is reset to 0 when the other kind starts.
  /// The longer one kind has been absent, the more weight StartAnimalEvent gives to it.
  /// </summary>
  static int                                        numTransportersSinceLastRequest;
  static int                                        numRequestsSinceLastTransporter;

  //-access-----------------------------------------------
  public static AnimalType                          lastSelectedAnimalType { get; protected set; }    ///< last clicked animal type

  //--IAP------------------------------------------------
  static Store.IngameStorePurchaseDelegate purchaseDelegate;
  
  //============================================================================
  //============================================================================
  void Awake ()
  {
    instance = this;
    
    // Seven slots, one per AnimalType value below 7. They all start false until SetSaveData
    // unlocks the free types and the saved flags.
    animalAvailable = new bool[7];

    // -1 marks that no request is pending.
    requestedHouse = -1;
    requestedBox = -1;

    Savegame.AddClass (this);
  }

  //============================================================================
  //============================================================================
  void Start ()
  {
    // Static fields outlive the object that set them, so the open box and house are cleared here.
    actAnimalBox = null;
    actAnimalHouse = null;
  }

  //============================================================================
  //============================================================================
  void Update()
  {
  }

  //============================================================================
  /// called from outside
  //============================================================================
  public void OnEnterHouse (AnimalHouse _house)
  {
  }

  //============================================================================
  /// called from outside (box)
  /// changes cam
  //============================================================================
  public static void EnterBox (AnimalBox _box)
  {
    // Leaving first lets the old box run OnLeave and hide the inventory before the new box opens.
    if (actAnimalBox != null)
    {
      OnLeaveBox ();
    }

    // Recorded even for a locked type, so the store branch below can log which animal was clicked.
    lastSelectedAnimalType = _box.animalType;

    if (IsAnimalAvailable (_box.animalType))
    {
      // Assigned before the camera state changes, so CamStarts and CamAtTarget find the new box in
      // actAnimalBox.
      actAnimalBox = _box;
      
      CamControl.SetState (CamState.box, _box.camPosition);
      actAnimalBox.OnEnter ();    // switch to animal stats
            
      ActionCounter.OnAction (ActionType.enterBox, actAnimalBox.animalType);

      // OnLeaveBox passes null to the same call to mark that no box is active.
      BoxInteraction.OnEnterBox (_box);
    }
    else
    {
      // A locked type opens the in-game store on that type's purchase id instead of entering the
      // box.
      Store.IngameStoreUI.Show (AnimalData.GetIapId (_box.animalType));
      FlurryHandler.LogEvent ("BuyAtBox", lastSelectedAnimalType.ToString (), "Click");
    }
  }

  //============================================================================
  //============================================================================
  public static void EnterTutorialBox ()
  {
    // Enters the first box of the first elephant house and does nothing if there is none. Because
    // it goes through EnterBox, a locked elephant type opens the store instead.
    for (int i = 0; i < instance.houses.Length; i++)
    {
      if (instance.houses[i].animalType == AnimalType.elephant)
      {
        EnterBox (instance.houses[i].boxes[0]);
        return;
      }
    }
  }

  //============================================================================
  /// called from outside (end)
  //============================================================================
  public static void OnLeaveBox ()
  {
    // Returns early when no box is open, so EnterBox and OnDayFinished can call it without
    // checking first.
    if (actAnimalBox == null)
    {
      return;
    }

    ActionCounter.OnAction (ActionType.leaveBox, actAnimalBox.animalType);

    actAnimalBox.OnLeave ();    // switch back to stats
    actAnimalBox = null;
    
    Inventory.Show (false);

    BoxInteraction.OnEnterBox (null);
  }

  //============================================================================
  //============================================================================
  public static bool IsAnimalAvailable (AnimalType _type)
  {
    // The full version unlocks every type whatever the array holds; otherwise the array is indexed
    // by the enum's integer value.
    return SpecialIapHandler.fullVersionActive || animalAvailable[(int) _type];
  }

  //============================================================================
  //============================================================================
  public static void OnDayFinished ()
  {
    // Leaves any open box first so its OnLeave runs before the boxes process the end of the day.
    OnLeaveBox ();

    for (int h = 0; h < instance.houses.Length; h++)
    {
      for (int i = 0; i < instance.houses[h].boxes.Length; i++)
      {
        // Includes boxes of locked types.
        instance.houses[h].boxes[i].OnDayFinished ();
      }
    }
    
    // An undelivered animal is discarded, not carried into the next day: its spawned object is
    // destroyed and newAnimal cleared.
    if (newAnimal != null && newAnimal.instance != null)
    {
      Destroy (newAnimal.instance.gameObject);
    }
    newAnimal = null;

    // Any unanswered request is dropped as well.
    instance.requestedBox = -1;
    instance.requestedHouse = -1;

    if (transporter != null)
    {
      // transporter itself stays set here; OnTransporterLeft is what clears it.
      transporter.Leave ();
    }
  }

  //============================================================================
  //============================================================================
  public static void OnNewDay ()
  {
    for (int h = 0; h < instance.houses.Length; h++)
    {
      for (int i = 0; i < instance.houses[h].boxes.Length; i++)
      {
        // Forwards the new-day step to every box in every house, including those of locked types.
        instance.houses[h].boxes[i].OnNewDay ();
      }
    }
  }

  //============================================================================
  /// called from day manager
  //============================================================================
  public static void StartAnimalEvent ()
  {
    // Only one event runs at a time. A pending animal, a pending request or a transporter still on
    // site postpones this one through ExtendAnimalCounter.
    if (newAnimal != null || instance.requestedHouse >= 0 || transporter != null)  // event still active
    {
      DayManager.ExtendAnimalCounter ();
      return;
    }

    // Only unlocked houses count. A box counts as free when it is empty, unlocked and cleaned; an
    // occupied box counts as ready when its animal passes AnimalReadyForAdoption.
    int numFreeBoxes = 0;
    int numReadyAnimals = 0;
    for (int h = 0; h < instance.houses.Length; h++)
    {
      if (!IsAnimalAvailable (instance.houses[h].animalType))
      {
        continue;
      }

      for (int i = 0; i < instance.houses[h].boxes.Length; i++)
      {
        if (IsBoxFree (instance.houses[h].boxes[i]))
        {
          numFreeBoxes++;
        }
        else if (AnimalReadyForAdoption (instance.houses[h].boxes[i].animal))
        {
          numReadyAnimals++;
        }
      }
    }

    // With no free box and no ready animal no event is possible, so the timer is extended instead
    // of started.
    if (numFreeBoxes == 0 && numReadyAnimals == 0)  // nothing to do
    {
      DayManager.ExtendAnimalCounter ();
      return;
    }

    // From here on an event starts in every branch.
    DayManager.StartAnimalCounter ();

    if (numFreeBoxes == 0)                                                      // no transporter possible
    {
      instance.StartRequest (numReadyAnimals);
    }
    else if (numReadyAnimals == 0)                                              // no request possible
    {
      instance.StartTransporter (numFreeBoxes);
    }
    else
    {
      // Weighted pick between delivery and request. The delivery share is numFreeBoxes +
      // numRequestsSinceLastTransporter, and the request share is numReadyAnimals +
      // numTransportersSinceLastRequest. Example: 2 free, 1 ready, 3 transporters since the last
      // request, 0 requests gives r in 0..5. Values 0..1 pick a transporter (2 of 6).
      int r = Random.Range (0, numFreeBoxes + numReadyAnimals + numTransportersSinceLastRequest + numRequestsSinceLastTransporter);
      // The threshold counts the free boxes and the requests-since-transporter together as the low
      // range; values below it choose a transporter.
      if (r < numFreeBoxes + numRequestsSinceLastTransporter)
      {
        instance.StartTransporter (numFreeBoxes);
      }
      else
      {
        instance.StartRequest (numReadyAnimals);
      }
    }
  }

  //============================================================================
  //============================================================================
  public static int GetNumPossibleAnimalEvents ()
  {
    // Counts free boxes plus occupied boxes with a ready animal. Unlike StartAnimalEvent it does
    // not skip locked houses. IsBoxFree still rejects their empty boxes, so a locked house can add
    // only ready animals. Example: one free box, one box with a ready animal and one with a sick
    // animal give 2.
    int r = 0;

    for (int h = 0; h < instance.houses.Length; h++)
    {    
      for (int i = 0; i < instance.houses[h].boxes.Length; i++)
      {
        if (IsBoxFree (instance.houses[h].boxes[i]))
        {
          r++;
        }
        else if (AnimalReadyForAdoption (instance.houses[h].boxes[i].animal))
        {
          r++;
        }
      }
    }

    return r;
  }

  //============================================================================
  /// number of animals in the zoo
  //============================================================================
  public static int GetNumAnimals ()
  {
    int r = 0;

    for (int h = 0; h < instance.houses.Length; h++)
    {    
      for (int b = 0; b < instance.houses[h].boxes.Length; b++)
      {
        // Skips null boxes and empty boxes; animals of locked types are still counted.
        if (instance.houses[h].boxes[b] == null || instance.houses[h].boxes[b].animal == null)
        {
          continue;
        }
        r++;
      }
    }

    return r;
  }

  //============================================================================
  //============================================================================
  public static void StartSpecialTransporter (AnimalInfo _animalInfo)
  {
    // Ignored while another animal is pending, so at most one delivery animal exists at a time.
    if (newAnimal != null)
    {
      return;
    }
    
    // Counts as a transporter for the weighting in StartAnimalEvent.
    numTransportersSinceLastRequest++;
    numRequestsSinceLastTransporter = 0;
    
    newAnimal = _animalInfo;
    // The incoming name is a localization key and is replaced by its text; the caller's AnimalInfo
    // is changed in place.
    newAnimal.name = LocaManager.GetString (newAnimal.name);
    newAnimal.ready = false;

    // Passing true makes CreateTransporter set ready to true at once, overriding the false just
    // above, and play the arrival sound.
    instance.CreateTransporter (newAnimal.prefab, true);
  }

  //============================================================================
  //============================================================================
  AnimalType FindFirstAnimalOfAKind ()
  {
    // Walks houses from last to first. It returns the type of the first unlocked house whose type
    // has an overall animal count of 0 in ActionCounter and that still has a free box, or
    // AnimalType.none. A newly unlocked type thus gets its first animal before any random pick.
    for (int h = instance.houses.Length - 1; h >= 0; h--)
    {
      if (!IsAnimalAvailable (instance.houses[h].animalType))
      {
        continue;
      }

      if (ActionCounter.GetNumAnimalsOverall (instance.houses[h].animalType) > 0)     // house empty?
      {
        continue;
      }

      for (int i = 0; i < instance.houses[h].boxes.Length; i++)                       // start with the box first (closer to exit)
      {
        if (IsBoxFree (instance.houses[h].boxes[i]))
        {
          return instance.houses[h].animalType;
        }
      }
    }

    return AnimalType.none;
  }

  //============================================================================
  //============================================================================
  void StartTransporter (int numFreeBoxes)
  {
    // Counts as a transporter for the weighting in StartAnimalEvent.
    numTransportersSinceLastRequest++;
    numRequestsSinceLastTransporter = 0;

    AnimalType type = FindFirstAnimalOfAKind ();                                        // start with a new animal
    if (type == AnimalType.none)
    {
      // r picks the r-th free box across unlocked houses in house and box order. Example: with one
      // free box in house A and two in house B, r = 2 steps past A's box and B's first, then picks
      // B's second, giving B's type.
      int r = Random.Range (0, numFreeBoxes);
      for (int h = 0; h < instance.houses.Length; h++)                                  // find the free box
      {
        if (!IsAnimalAvailable (instance.houses[h].animalType))
        {
          continue;
        }
        
        bool found = false;
        for (int i = 0; i < instance.houses[h].boxes.Length; i++)
        {
          if (IsBoxFree (instance.houses[h].boxes[i]))
          {
            if (r == 0)
            {
              type = instance.houses[h].animalType;
              found = true;
              break;
            }
            else
            {
              r--;
            }
          }
        }

        if (found)
        {
          break;
        }
      }
    }

    newAnimal = CreateAnimalInfo (type);
    GameObject[] variations = AnimalData.GetVariations (newAnimal.animalType);
    // Without prefabs the event is abandoned and newAnimal cleared, so a later StartAnimalEvent
    // can try again; the counters above stay changed.
    if (variations == null || variations.Length < 1)
    {
      Debug.LogWarning ("no animal prefabs of type " + newAnimal.animalType.ToString () + " found!");
      newAnimal = null;
      return;
    }

    // The chosen variation is stored in the animal info and saved, so a reload spawns the same
    // prefab.
    newAnimal.variation = Random.Range (0, variations.Length);
    CreateTransporter (variations[newAnimal.variation], false);
  }

  //============================================================================
  //============================================================================
  public static AnimalInfo CreateAnimalInfo (AnimalType _type)
  {
    AnimalInfo d = new AnimalInfo ();

    d.animalType = _type;
    // The int overload of Random.Range excludes its upper bound, so sex is 0 or 1; 0 draws male
    // names below.
    d.sex = Random.Range (0, 2);
    d.affliction = AnimalData.GetAffliction (_type, d.sex);
    // The affliction depends on type and sex, and the starting health is drawn from that
    // affliction.
    d.health = AnimalData.instance.afflictions[d.affliction].GetRandomHealth ();
    // The float overload includes both bounds: weight lies between 0 and 0.8 and wellness between
    // 0 and 0.5, so a new arrival needs care before it can be adopted.
    d.weight = Random.Range (0.0f, 0.8f);
    d.wellness = Random.Range (0.0f, 0.5f);
    // deliveryVar indexes transporterPics and is saved with a pending animal.
    d.deliveryVar = Random.Range (0, AnimalData.instance.transporterPics.Length);

    // Names are redrawn while any animal in an unlocked house already has the same localized name.
    bool nextName = true;
    do
    {
      if (d.sex == 0)
      {
        // The +1 makes numNamesMale itself reachable, so keys run from NAME_MALE_1 to
        // NAME_MALE_<numNamesMale>.
        d.name = LocaManager.GetString ("NAME_MALE_" + Random.Range (1, AnimalData.numNamesMale + 1));
      }
      else
      {
        d.name = LocaManager.GetString ("NAME_FEMALE_" + Random.Range (1, AnimalData.numNamesFemale + 1));
      }

      nextName = false;
      for (int h = 0; h < instance.houses.Length; h++)
      {
        if (!IsAnimalAvailable (instance.houses[h].animalType))
        {
          continue;
        }

        for (int i = 0; i < instance.houses[h].boxes.Length; i++)
        {
          if (instance.houses[h].boxes[i].animal == null)
          {
            continue;
          }
          
          if (string.Equals (instance.houses[h].boxes[i].animal.animalName, d.name))                // animals already in zoo
          {
            nextName = true;
            break;
          }
        }

        if (nextName)
        {
          break;
        }
      }
    }
    while (nextName == true);

    d.ready = false;

    return d;
  }

  //============================================================================
  //============================================================================
  void StartRequest (int numAnimals)
  {
    // Counts as a request for the weighting in StartAnimalEvent.
    numRequestsSinceLastTransporter++;
    numTransportersSinceLastRequest = 0;

    // r picks the r-th animal passing AnimalReadyForAdoption, walking houses and boxes in order;
    // numAnimals is the count StartAnimalEvent made.
    int r = Random.Range (0, numAnimals);
    for (int h = 0; h < instance.houses.Length; h++)                                          // find the box
    {    
      for (int i = 0; i < instance.houses[h].boxes.Length; i++)
      {
        if (AnimalReadyForAdoption (instance.houses[h].boxes[i].animal))    // found the animal?
        {
          if (r == 0)
          {
            requestedHouse = h;
            requestedBox = i;
            // The text id depends on type, sex and whether the affliction is a pregnancy. It is
            // saved, so SetSaveData can rebuild the same text.
            requestedTextID = AnimalData.GetAdoptionID (instance.houses[h].boxes[i].animal.type, instance.houses[h].boxes[i].animal.sex, AnimalData.IsAfflictionPregnancy (instance.houses[h].boxes[i].animal.affliction));

            requestedText = GenerateRequestText (requestedTextID, instance.houses[requestedHouse].boxes[requestedBox].animal.animalName);

            // A random adoption picture index, saved with the request.
            requestPic = Random.Range (0, AnimalData.instance.adoptionPics.Length);
            
            instance.GetComponent<AudioSource>().PlayOneShot (instance.soundZoo);

            return;
          }
          else
          {
            r--;
          }
        }
      }
    }
  }

  //============================================================================
  //============================================================================
  public static void ForceRequest (AnimalType _type)
  {
    // Like StartRequest, but it takes any occupied box, ready or not. The choice is limited to one
    // type unless AnimalType.all is passed, and it does not check for a request already pending.
    numRequestsSinceLastTransporter++;
    numTransportersSinceLastRequest = 0;

    int num = 0;
    for (int h = 0; h < instance.houses.Length; h++)                                  // count existing animals
    {
      if (_type != AnimalType.all && instance.houses[h].animalType != _type)
      {
        continue;
      }
      
      for (int i = 0; i < instance.houses[h].boxes.Length; i++)
      {
        if (instance.houses[h].boxes[i].animal != null)
        {
          num++;
        }
      }
    }

    // With no matching animal the search below finds nothing and no request is set, though the
    // counters above have already changed.
    int r = Random.Range (0, num);
    for (int h = 0; h < instance.houses.Length; h++)                                  // find the box
    {
      if (_type != AnimalType.all && instance.houses[h].animalType != _type)
      {
        continue;
      }
      
      for (int i = 0; i < instance.houses[h].boxes.Length; i++)
      {
        if (instance.houses[h].boxes[i].animal != null)    // found the animal?
        {
          if (r == 0)
          {
            instance.requestedHouse = h;
            instance.requestedBox = i;
            instance.requestedTextID = AnimalData.GetAdoptionID (instance.houses[h].boxes[i].animal.type, instance.houses[h].boxes[i].animal.sex, AnimalData.IsAfflictionPregnancy (instance.houses[h].boxes[i].animal.affliction));
            
            requestedText = instance.GenerateRequestText (instance.requestedTextID, instance.houses[instance.requestedHouse].boxes[instance.requestedBox].animal.animalName);

            requestPic = Random.Range (0, AnimalData.instance.adoptionPics.Length);
            
            instance.GetComponent<AudioSource>().PlayOneShot (instance.soundZoo);

            return;
          }
          else
          {
            r--;
          }
        }
      }
    }
  }

  //============================================================================
  //============================================================================
  public static bool AddAnimal (AnimalInfo _data, bool _silent)
  {
    // Places the animal in the first free box of the first house of its type, free meaning empty,
    // unlocked and cleaned.
    for (int h = 0; h < instance.houses.Length; h++)
    {
      if (instance.houses[h].animalType != _data.animalType)
      {
        continue;
      }

      for (int i = 0; i < instance.houses[h].boxes.Length; i++)
      {
        if (IsBoxFree (instance.houses[h].boxes[i]))
        {
          bool ok = instance.houses[h].boxes[i].AddAnimal (_data);
          if (ok == true)
          {
            // Remembered so OnAccommodationAccepted can zoom into the box that just received the
            // animal.
            instance.newAnimalBox = instance.houses[h].boxes[i];

            ActionCounter.OnAnimalAccommodation (_data, _silent);
          }
          // Returns after the first free box whatever its AddAnimal reports; other free boxes are
          // not tried.
          return ok;
        }
      }
    }

    // Reached when no house of this type has a free box, including when the type is locked or its
    // empty boxes are not cleaned.
    Debug.LogError ("ParkManager- AddAnimal: no free box found for " + _data.animalType);
    return false;
  }

  //============================================================================
  /// checks if an animal is ready for adoption
  //============================================================================
  public static bool AnimalReadyForAdoption (Animal _animal)
  {
    // Null returns false, so empty boxes can be passed. Example with the default threshold 0.9:
    // condition 0.92 and health 1.0 is ready, but health exactly 0.99 is not, since health must
    // exceed 0.99.
    return _animal != null && _animal.condition >= instance.minAnimalConditionForOK && _animal.health > 0.99f;
  }

  //============================================================================
  //============================================================================
  public static bool OnAccommodationAccepted (bool _zoomToBox)
  {
    if (transporter != null)
    {
      // The transporter is sent off before the animal is placed.
      transporter.Leave ();
    }

    if (newAnimal != null)                                                    // note this check for smoother operation during the transporter sequence
    {
      AddAnimal (newAnimal, false);
      if (_zoomToBox)
      {
        // Relies on newAnimalBox, which AddAnimal sets just above on success.
        EnterBox (instance.newAnimalBox);
      }
      // Clearing newAnimal lets StartAnimalEvent start the next event; true tells the caller that
      // an animal was pending.
      newAnimal = null;

      return true;
    }

    return false;
  }

  //============================================================================
  //============================================================================
  public static void ShowRequest ()
  {
    // Needs a pending request, because the indices are used directly. It enters the requested box
    // unless the player is already there, then shows the adoption popup.
    if (actAnimalBox != instance.houses[instance.requestedHouse].boxes[instance.requestedBox])
    {
      EnterBox (instance.houses[instance.requestedHouse].boxes[instance.requestedBox]);
    }

    HUD.ShowPopup (PopupType.adoption);
  }

  //============================================================================
  //============================================================================
  public static void OnRequestAccepted (bool _accepted)
  {
    if (_accepted)
    {
      if (actAnimalBox == instance.houses[instance.requestedHouse].boxes[instance.requestedBox])
      {
        Inventory.Show (false);
      }

      // Reported before RemoveAnimal, so ActionCounter receives the animal while the box still
      // holds it.
      ActionCounter.OnAnimalAdoption (instance.houses[instance.requestedHouse].boxes[instance.requestedBox].animal);

      instance.houses[instance.requestedHouse].boxes[instance.requestedBox].RemoveAnimal ();
    }
    else
    {
      // A refusal is recorded against the requested house's type.
      ActionCounter.OnAction (ActionType.adoptionDenied, instance.houses[instance.requestedHouse].animalType);
    }

    // Either way the request ends, which lets the next animal event start.
    instance.requestedHouse = -1;
    instance.requestedBox = -1;
  }
  
  //============================================================================
  //============================================================================
  static bool IsBoxFree (AnimalBox _box)
  {
    // A box is free only when it is empty, of an unlocked type and cleaned; an empty but dirty box
    // is not offered for deliveries.
    if (_box.animal != null)
    {
      return false;
    }

    if (!IsAnimalAvailable (_box.animalType))
    {
      return false;
    }

    if (!_box.cleaned)
    {
      return false;
    }

    return true;
  }

  //============================================================================
  /// ISavedata
  //============================================================================
  public override string GetSaveData ()
  {
    // animal availability
    string r = string.Empty;
    // Section 0 is one flag per type joined by '&'; sections are separated by '|'. Example with
    // only types 0 and 2 unlocked: 1&0&1&0&0&0&0.
    for (int i = 0; i < animalAvailable.Length; i++)
    {
      r += animalAvailable[i] ? "1" : "0";
      if (i + 1 < animalAvailable.Length)    { r += "&"; }
    }
    r += "|";
    
    // Section 1 has one entry per box in house and box order, matching the flat index GetBox uses
    // on load.
    for (int h = 0; h < instance.houses.Length; h++)
    {
      for (int i = 0; i < instance.houses[h].boxes.Length; i++)
      {
        for (int e = 0; e < instance.houses[h].boxes[i].equipments.Length; e++)
        {
          // '§' separates item id and charge. Every equipment ends with '&', so the cleaned flag
          // becomes the last '&'-piece that SetSaveData reads.
          r += instance.houses[h].boxes[i].equipments[e].decoID + "§" + instance.houses[h].boxes[i].equipments[e].charge.ToString () + "&";
        }
        // '$' separates box fields from animal fields; an empty box leaves nothing after it.
        r += instance.houses[h].boxes[i].cleaned ? "1" : "0"; r += "$";
        if (instance.houses[h].boxes[i].animal != null)
        {
          Animal anim = instance.houses[h].boxes[i].animal;
          // Ten fields, each followed by '&', in the order SetSaveData reads for version 50 and
          // later. The type is not written, because on load it comes from the box.
          r += anim.animalName + "&";
          r += anim.sex.ToString () + "&";
          r += anim.variation.ToString () + "&";
          r += anim.days.ToString () + "&";
          r += anim.weight.ToString () + "&";
          r += anim.wellness.ToString () + "&";
          r += anim.health.ToString () + "&";
          r += anim.affliction.ToString () + "&";
          r += anim.numSnacks.ToString () + "&";
          r += anim.numMedication.ToString () + "&";
        }
        // Each box ends with '!'. On load the split therefore yields one empty piece after the
        // last box, which is skipped.
        r += "!";
      }
    }
    r += "|";
    
    if (newAnimal != null)
    {
      // The type is written by enum name for Enum.Parse on load; the last field has no trailing
      // '&'.
      r += newAnimal.animalType + "&";
      r += newAnimal.name + "&";
      r += newAnimal.sex.ToString () + "&";
      r += newAnimal.variation.ToString () + "&";
      r += newAnimal.weight.ToString () + "&";
      r += newAnimal.wellness.ToString () + "&";
      r += newAnimal.health.ToString () + "&";
      r += newAnimal.affliction.ToString () + "&";
      r += newAnimal.deliveryVar.ToString();
    }
    // An empty section 2 means no pending animal.
    r += "|";
    
    // The box index comes before the house index, and -1 values mean no request.
    r += requestedBox.ToString () + "&";
    r += requestedHouse.ToString () + "&";
    r += requestedTextID.ToString () + "&";
    r += requestPic.ToString () + "&";

    Debug.Log ("ParkManager (S): " + r);

    return r;
  }

  //============================================================================
  /// ISavedata
  //============================================================================
  public override void SetSaveData (int _version, string _in)
  {
    // Free types are unlocked on every load before the saved flags apply. Saved flags can only add
    // availability, never remove it.
    for (int i = 0; i < AnimalData.instance.freeAnimalTypes.Length; i++)
    {
      AddAvailableAnimalType (AnimalData.instance.freeAnimalTypes[i]);
    }

    //-IAP-
    Store.IngameStore.PurchaseCallback = ActivateIAP;
    // From here on, purchases reported by the store call ActivateIAP, which unlocks the types tied
    // to that purchase id.
    Store.IngameStore.NotifyIAPs (false); // hide if purchased

    // A fresh game, version 0 or no data, silently places the second special animal and refreshes
    // every box's visuals.
    if (_version == 0 || string.IsNullOrEmpty (_in))
    {
      // The name key is replaced by its localized text on the shared special-animal entry itself.
      AnimalData.instance.specialAnimals[1].name = LocaManager.GetString (AnimalData.instance.specialAnimals[1].name);
      AddAnimal (AnimalData.instance.specialAnimals[1], true);

      for (int h = 0; h < instance.houses.Length; h++)
      {
        for (int i = 0; i < instance.houses[h].boxes.Length; i++)
        {
          if (instance.houses[h].boxes[i] != null)
          {
            instance.houses[h].boxes[i].UpdateVisibilities ();
          }
        }
      }
    }
    else
    {
      Debug.Log ("ParkManager (L): " + _in);

      // Sections: 0 availability, 1 boxes, 2 pending animal, 3 request.
      string[] splits = _in.Split ('|');
      
      //-available----------------------------------------
      if (splits.Length > 0 && splits[0].Length > 0)
      {
        string[] animals = splits[0].Split ('&');   // no number check, no of AnimalType have to be equal to first value
        for (int i = 0; i < animals.Length; i++)
        {
          if (animals[i].Length < 1)
          {
            continue;
          }
          
          // Only '1' sets a flag; position i is the enum value, as in GetSaveData.
          if (animals[i][0] == '1')
          {
            animalAvailable[i] = true;
          }
        }
      }
      
      //-zoo----------------------------------------------
      if (splits.Length > 1)
      {
        // Entries map to boxes by flat position through GetBox. The trailing empty entry and any
        // entry past the last box are skipped.
        string[] boxen = splits[1].Split ('!');
        for (int b = 0; b < boxen.Length; b++)
        {
          AnimalBox box = GetBox (b);
          if (box == null || boxen[b].Length <= 0)
          {
            continue;
          }

          // A box is reset only when it has saved data, before its equipment and animal are
          // restored.
          box.Reset ();
          string[] boxData = boxen[b].Split ('$');
          if (boxData.Length > 0)
          {
            // An empty box part ends this entry; continue skips the animal part too.
            if (string.IsNullOrEmpty (boxData[0]))
            {
              continue;
            }

            string[] decoData = boxData[0].Split ('&');
            // The last '&'-piece is the cleaned flag, hence Length - 1. Example: 'a§3&b§0&1' gives
            // two equipment entries and '1'. Entries beyond box.equipments are ignored.
            for (int i = 0; i < decoData.Length - 1; i++)
            {
              if (i >= box.equipments.Length)
              {
                break;
              }

              string[] itemData = decoData[i].Split ('§');
              box.equipments[i].OnItem (Inventory.GetItemData (itemData[0]), true);
              box.equipments[i].SetCharge (System.Convert.ToInt32 (itemData[1]));
            }

            box.SetCleaned (decoData[decoData.Length - 1][0] == '1');
          }

          if (boxData.Length > 1 && !string.IsNullOrEmpty (boxData[1]))
          {
            string[] animalData = boxData[1].Split ('&');
            AnimalInfo newAnim = new AnimalInfo ();
            // Version 50 added sex as the second field. Older saves set sex to 0 and read every
            // later field one place earlier, and read snacks and medication only when present.
            if (_version >= 50)
            {
              newAnim.animalType = box.animalType;
              newAnim.name = animalData[0];
              newAnim.sex = System.Convert.ToInt32 (animalData[1]);
              newAnim.variation = System.Convert.ToInt32 (animalData[2]);
              newAnim.days = System.Convert.ToInt32 (animalData[3]);
              newAnim.weight = System.Convert.ToSingle (animalData[4]);
              newAnim.wellness = System.Convert.ToSingle (animalData[5]);
              newAnim.health = System.Convert.ToSingle (animalData[6]);
              newAnim.affliction = System.Convert.ToInt32 (animalData[7]);
              newAnim.numSnacks = System.Convert.ToInt32 (animalData[8]);
              newAnim.numMedication = System.Convert.ToInt32 (animalData[9]);
            }
            else
            {
              newAnim.animalType = box.animalType;
              newAnim.name = animalData[0];
              newAnim.sex = 0;
              newAnim.variation = System.Convert.ToInt32 (animalData[1]);
              newAnim.days = System.Convert.ToInt32 (animalData[2]);
              newAnim.weight = System.Convert.ToSingle (animalData[3]);
              newAnim.wellness = System.Convert.ToSingle (animalData[4]);
              newAnim.health = System.Convert.ToSingle (animalData[5]);
              newAnim.affliction = System.Convert.ToInt32 (animalData[6]);
              if (animalData.Length > 8)
              {
                newAnim.numSnacks = System.Convert.ToInt32 (animalData[7]);
                newAnim.numMedication = System.Convert.ToInt32 (animalData[8]);
              }
            }

            // Uses the box's own AddAnimal, so ActionCounter is not told about restored animals
            // and newAnimalBox is left untouched.
            box.AddAnimal (newAnim);
          }
        }
      }

      //-transporter--------------------------------------
      if (splits.Length > 2 && splits[2].Length > 1)
      {
        string[] newData = splits[2].Split ('&');

        newAnimal = new AnimalInfo ();
        try
        {
          // Enum.Parse throws ArgumentException on an unknown name. A numeric string parses even
          // when undefined, which IsDefined then rejects.
          newAnimal.animalType = (AnimalType) System.Enum.Parse (typeof (AnimalType), newData[0]);
          if (System.Enum.IsDefined (typeof (AnimalType), newAnimal.animalType))
          {
            if (_version >= 50)
            {
              newAnimal.name = newData[1];
              newAnimal.sex = System.Convert.ToInt32 (newData[2]);
              newAnimal.variation = System.Convert.ToInt32 (newData[3]);
              newAnimal.weight = System.Convert.ToSingle (newData[4]);
              newAnimal.wellness = System.Convert.ToSingle (newData[5]);
              newAnimal.health = System.Convert.ToSingle (newData[6]);
              newAnimal.affliction = System.Convert.ToInt32 (newData[7]);
              newAnimal.deliveryVar = System.Convert.ToInt32 (newData[8]);
            }
            else
            {
              newAnimal.name = newData[1];
              newAnimal.sex = 0;
              newAnimal.variation = System.Convert.ToInt32 (newData[2]);
              newAnimal.weight = System.Convert.ToSingle (newData[3]);
              newAnimal.wellness = System.Convert.ToSingle (newData[4]);
              newAnimal.health = System.Convert.ToSingle (newData[5]);
              newAnimal.affliction = System.Convert.ToInt32 (newData[6]);
              newAnimal.deliveryVar = System.Convert.ToInt32 (newData[7]);
            }
            newAnimal.ready = false;

            GameObject[] variations = AnimalData.GetVariations (newAnimal.animalType);
            // The pending delivery is restored as ready at once, using the saved variation's
            // prefab.
            CreateTransporter (variations[newAnimal.variation], true);
          }
          else
          {
            Debug.LogError (newData[0] + " is not an underlying value of AnimalType");
            newAnimal = null;
          }
        }
        catch (System.ArgumentException)
        {
          Debug.LogError (newData[0] + " is not a member of AnimalType");
          newAnimal = null;
        }
      }

      //-request------------------------------------------
      if (splits.Length > 3)
      {
        // Read in GetSaveData's order: box, house, text id, picture.
        string[] requestData = splits[3].Split ('&');

        requestedBox = System.Convert.ToInt32 (requestData[0]);
        requestedHouse = System.Convert.ToInt32 (requestData[1]);
        requestedTextID = System.Convert.ToInt32 (requestData[2]);
        requestPic = System.Convert.ToInt32 (requestData[3]);

        if (requestedBox >= 0)
        {
          // The text is rebuilt, not saved, from the text id and the requested animal's current
          // name.
          requestedText = GenerateRequestText (requestedTextID, instance.houses[requestedHouse].boxes[requestedBox].animal.animalName);
        }
      }
    }
  }

  //============================================================================
  //============================================================================
  AnimalBox GetBox (int _index)
  {
    // Maps a flat index to a box by counting through houses and their boxes in order, and returns
    // null past the end. Example: with houses of 2 and 3 boxes, index 3 is the second box of house
    // 1.
    for (int h = 0; h < instance.houses.Length; h++)
    {
      for (int b = 0; b < instance.houses[h].boxes.Length; b++)
      {
        if (_index == 0)
        {
          return instance.houses[h].boxes[b];
        }

        _index--;
      }
    }

    return null;
  }
  
  
  //============================================================================
  /// left and rights
  //============================================================================
  public static AnimalBox GetNeightbour (AnimalBox _box, bool _left)
  {
    // Left gives the next higher box index and right the next lower. Null comes back at either end
    // or when the box is not found in a house of its type. Example: from box 0, left gives box 1
    // and right gives null.
    for (int h = 0; h < instance.houses.Length; h++)
    {
      if (instance.houses[h].animalType != _box.animalType)
      {
        continue;
      }

      for (int b = 0; b < instance.houses[h].boxes.Length; b++)
      {
        if (instance.houses[h].boxes[b] == _box)
        {
          if (_left)
          {
            return (b == instance.houses[h].boxes.Length - 1) ? null : instance.houses[h].boxes[b+1];
          }
          else
          {
            return (b == 0) ? null : instance.houses[h].boxes[b-1];
          }
        }
      }
    }

    return null;
  }

  //============================================================================
  //============================================================================
  public static AnimalBox FindBox (Animal _animal)
  {
    // Matches by reference, looking only in houses of the animal's type; null if not found.
    for (int h = 0; h < instance.houses.Length; h++)
    {
      if (instance.houses[h].animalType != _animal.type)
      {
        continue;
      }

      for (int b = 0; b < instance.houses[h].boxes.Length; b++)
      {
        if (instance.houses[h].boxes[b].animal == _animal)
        {
          return instance.houses[h].boxes[b];
        }
      }
    }

    return null;
  }

  //============================================================================
  //============================================================================
  public static void OnTransporterArrived ()
  {
    // With an animal pending, this marks it ready and plays the arrival sound. Otherwise the
    // transporter carries nothing, for example after OnDayFinished cleared newAnimal, and is
    // destroyed at once.
    if (newAnimal != null)
    {
      instance.GetComponent<AudioSource>().PlayOneShot (instance.soundTransporter);
      newAnimal.ready = true;
    }
    else
    {
      Destroy (transporter.gameObject);
      transporter = null;
    }
  }

  //============================================================================
  //============================================================================
  public static void CamStarts (CamState _stateOld, CamState _stateNew)
  {
    // Camera callbacks before Awake has set instance do nothing.
    if (instance == null)
    {
      return;
    }
    // Moving into a box switches on only that house's contents; any other target switches all on
    // so they show while the camera moves. EnterBox assigns actAnimalBox before changing camera
    // state.
    if (_stateNew == CamState.box)
    {
      for (int h = 0; h < instance.houses.Length; h++)
      {
        if (instance.houses[h].animalType == actAnimalBox.animalType)
        {
          instance.houses[h].contentObject.SetActive (true);
        }
      }
    }
    else
    {
      for (int h = 0; h < instance.houses.Length; h++)
      {
        instance.houses[h].contentObject.SetActive (true);
      }
    }
  }

  //============================================================================
  //============================================================================
  public static void CamAtTarget (CamState _state)
  {
    if (instance == null)
    {
      return;
    }

    // At the transporter all house contents are hidden; at a box only the other houses are hidden;
    // at any other target all are shown.
    if (_state == CamState.transporter)
    {
      transporter.Open ();  // door opens

      for (int h = 0; h < instance.houses.Length; h++)    // hide all animals
      {
        instance.houses[h].contentObject.SetActive (false);
      }
    }
    else if (_state == CamState.box)
    {
      for (int h = 0; h < instance.houses.Length; h++)    // hide all animals except for the current box
      {
        if (instance.houses[h].animalType != actAnimalBox.animalType)
        {
          instance.houses[h].contentObject.SetActive (false);
        }
      }
    }
    else
    {
      for (int h = 0; h < instance.houses.Length; h++)    // show all animals
      {
        instance.houses[h].contentObject.SetActive (true);
      }
    }
  }

  //============================================================================
  //============================================================================
  public static void OnTransporterOpened ()
  {
    // Outside the ingame state, in the tutorial, the stats popup is skipped and the animal is
    // accepted straight away without zooming.
    if (Game.state == Game.GameState.ingame)
    {
      HUD.ShowPopup (PopupType.animalStats);
    }
    else    // tutorial
    {
      // Reads newAnimal before OnAccommodationAccepted clears it.
      Tutorial.OnAction (ActionType.closeAnimalStats, newAnimal.animalType);

      OnAccommodationAccepted (false);
    }
  }

  //============================================================================
  //============================================================================
  public static void OnTransporterLeft ()
  {
    // Clearing transporter is what lets StartAnimalEvent start a new event.
    Destroy (transporter.gameObject);
    transporter = null;
  }

  //============================================================================
  //============================================================================
  void CreateTransporter (GameObject _prefab, bool _instant)
  {
    // Needs newAnimal to be set. The animal is spawned hidden and linked to newAnimal, then the
    // vehicle is spawned. _instant marks the animal ready and plays the arrival sound now;
    // otherwise OnTransporterArrived does both later.
    GameObject animal = Instantiate (_prefab);
    newAnimal.instance = animal.GetComponent<Animal> ();
    newAnimal.instance.SetData (newAnimal);
    newAnimal.instance.gameObject.SetActive (false);
    newAnimal.ready = _instant;
    if (_instant)
    {
      instance.GetComponent<AudioSource>().PlayOneShot (instance.soundTransporter);
    }

    GameObject transp = Instantiate (prefabTransporter);
    if (transp != null)
    {
      transporter = transp.GetComponent<AnimalDelivery> ();
      transporter.Start (_instant);
    }
  }

  //============================================================================
  /// generates random animal request
  //============================================================================
  string GenerateRequestText (int _id, string _animalName)
  {
    // Every %NAME% is replaced. Example: '%NAME% needs a home' with name 'Bo' gives 'Bo needs a
    // home'.
    string r = AnimalData.GetAdoptionText (_id);
    
    return r.Replace ("%NAME%", _animalName);
  }

  //============================================================================
  //============================================================================
  public static void AddAvailableAnimalType (AnimalType _type)
  {
    // Values at or past the array length, 7, are logged and ignored.
    if ((int) _type >= animalAvailable.Length)
    {
      Debug.LogError (_type.ToString () + "is not an allowed animal!");
      return;
    }

    animalAvailable[(int) _type] = true;
  }

  //============================================================================
  //============================================================================
  public static void ActivateIAP (string _id)
  {
    // An unknown purchase id, giving a null list, is ignored; otherwise every type tied to the id
    // is unlocked and saved in section 0 next time.
    AnimalType[] animals = AnimalData.GetIapAnimals (_id);
    if (animals == null)
    {
      return;
    }

    for (int i = 0; i < animals.Length; i++)
    {
      AddAvailableAnimalType (animals[i]);
    }
  }
  
  //============================================================================
  //============================================================================
  public static void RemoveAvailableAnimalType (AnimalType _type)
  {
    // Has no visible effect while the full version is active, because IsAnimalAvailable checks
    // that first.
    animalAvailable[(int) _type] = false;
  }

  //============================================================================
  //============================================================================
  public static BoxCollider GetTutorialTarget (TutorialTarget _target)
  {
    for (int h = 0; h < instance.houses.Length; h++)
    {
      // Only TutorialTarget.box is handled, giving the collider of the first box of the first
      // zebra house. Other targets, or no zebra house, log an error and return null.
      if (_target == TutorialTarget.box && instance.houses[h].animalType == AnimalType.zebra)
      {
        return instance.houses[h].boxes[0].GetComponent<BoxCollider> ();
      }
    }

    Debug.LogError ("ParkManager: GetTutorialTarget(" + _target + " not found!");
    return null;
  }

  //============================================================================
  //============================================================================
  public static bool IsRequestActive ()
  {
    return instance.requestedBox >= 0;
  }

  //============================================================================
  //============================================================================
  public static void MarkUnfinishedBoxes ()
  {
    // Tries actions in a fixed priority: food, water, medication, litter, sweeping, cleaning. Only
    // the first action that some box has not done gets its boxes marked; the empty statements just
    // end the chain.
    if (instance.MarkUnfinishedBoxes (ActionType.giveFood)) {;}
    else if (instance.MarkUnfinishedBoxes (ActionType.giveWater)) {;}
    else if (instance.MarkUnfinishedBoxes (ActionType.giveMedication)) {;}
    else if (instance.MarkUnfinishedBoxes (ActionType.giveLitter)) {;}
    else if (instance.MarkUnfinishedBoxes (ActionType.sweepBox)) {;}
    else if (instance.MarkUnfinishedBoxes (ActionType.cleanBox)) {;}
  }

  //============================================================================
  //============================================================================
  bool MarkUnfinishedBoxes (ActionType _type)
  {
    // Marks every box in all houses that has not done _type, and returns true if at least one was
    // marked. Boxes that are done are left as they are, not unmarked.
    bool r = false;

    for (int h = 0; h < instance.houses.Length; h++)
    {
      for (int b = 0; b < instance.houses[h].boxes.Length; b++)
      {
        if (!instance.houses[h].boxes[b].IsActionDone (_type))
        {
          instance.houses[h].boxes[b].SetTodo (true);
          r = true;
        }
      }
    }

    return r;
  }

  //============================================================================
  //============================================================================
  public static AnimalHouse GetHouse (AnimalType _type)
  {
    // Returns the first house of the type, or null.
    for (int i = 0; i < instance.houses.Length; i++)
    {
      if (instance.houses[i].animalType == _type)
      {
        return instance.houses[i];
      }
    }

    return null;
  }
}
