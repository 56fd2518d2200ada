/*
 * Builds the zoo scene's parts as configured objects and components: animal data with animated
 * animal, babies and transporter prefabs, houses whose boxes carry positions and equipment, the
 * inventory's items, XP and achievement tables, the box input recognizers, the tutorial's steps,
 * the deco shop, the options menu and the HUD popups. Each builder returns or attaches the
 * component it fills, so one part can take another's objects, as the tutorial animals take the
 * elephant and zebra prefabs. Several tables are changed by index after they are built, so their
 * entry order matters.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>The zoo scene's parts: animal data and prefabs, houses with their boxes, items and the GUI managers.</summary>
public static partial class ZooScene
{
  //---animals-------------------------------------------------------------
  static AnimalData BuildAnimalData(Transform root)
  {
    // Fills AnimalData: afflictions, prefabs per animal type, adoption texts and pictures, truck
    // pictures, the two tutorial animals, and which animal types are free or sold.
    AnimalData data = Add<AnimalData>(Obj("AnimalData", root));
    // Order matters: index 0 is AFFL_COLD, treated with ItemType.pill, which the tutorial
    // elephant's affliction 0 picks; index 5 is AFFL_PREGNANT.
    data.afflictions = new AfflictionInfo[] {
      Affliction("AFFL_COLD", ItemType.pill), Affliction("AFFL_WOUND", ItemType.bandage),
      Affliction("AFFL_INFECTION", ItemType.injection), Affliction("AFFL_RASH", ItemType.ointment),
      Affliction("AFFL_DIRTY", ItemType.sponge), Affliction("AFFL_PREGNANT", ItemType.midwifery) };
    // Only the pregnancy affliction gets male = false; the ADOPT_PREGNANT request is marked the
    // same way.
    data.afflictions[5].male = false;
    data.IconNoAffliction = Tex("icon_healthy");
    data.elephants = new GameObject[] { AnimalPrefab("Elephant_A", AnimalType.elephant), AnimalPrefab("Elephant_B", AnimalType.elephant) };
    data.zebras = new GameObject[] { AnimalPrefab("Zebra_A", AnimalType.zebra) };
    data.hippos = new GameObject[] { AnimalPrefab("Hippo_A", AnimalType.hippo) };
    // Lions and rhinos get empty arrays, not null, so they have no prefabs here.
    data.lions = new GameObject[0];
    data.rhinos = new GameObject[0];
    data.adoptionTexts = new AdoptionRequest[] {
      new AdoptionRequest { locaID = "ADOPT_1", animalType = AnimalType.all },
      new AdoptionRequest { locaID = "ADOPT_2", animalType = AnimalType.all },
      new AdoptionRequest { locaID = "ADOPT_PREGNANT", animalType = AnimalType.all, pregnant = true, male = false } };
    data.adoptionPics = new AdoptionPic[] {
      new AdoptionPic { id = "family", iconN = Tex("adoption_family"), iconH = Tex("adoption_family_h") },
      new AdoptionPic { id = "farm", iconN = Tex("adoption_farm"), iconH = Tex("adoption_farm_h") } };
    data.transporterPics = new Texture2D[] { Tex("truck_red"), Tex("truck_blue") };
    // The prefab fields read data.elephants[0] and data.zebras[0], so those arrays must be filled
    // first. The zebra's affliction -1 lies outside the 0..5 range of afflictions.
    data.specialAnimals = new AnimalInfo[] {
      new AnimalInfo { animalType = AnimalType.elephant, name = "NAME_TUTORIAL_1", weight = 0.3f, wellness = 0.4f, health = 0.5f, affliction = 0, sex = 0, prefab = data.elephants[0] },
      new AnimalInfo { animalType = AnimalType.zebra, name = "NAME_TUTORIAL_2", weight = 0.5f, wellness = 0.6f, health = 1f, affliction = -1, sex = 1, prefab = data.zebras[0] } };
    // Elephants and zebras are free; hippos come only with the IAP product "animal_hippo".
    data.freeAnimalTypes = new AnimalType[] { AnimalType.elephant, AnimalType.zebra };
    data.iapAnimalTypes = new IapAnimal[] { new IapAnimal { id = "animal_hippo", animalTypes = new AnimalType[] { AnimalType.hippo } } };
    return data;
  }

  static AfflictionInfo Affliction(string loca, ItemType medication)
  {
    // The icon texture is "icon_" plus the loca id, e.g. "icon_AFFL_COLD"; starting health lies
    // between 0.3 and 0.7.
    return new AfflictionInfo { locaID = loca, icon = Tex("icon_" + loca), healthStartMin = 0.3f, healthStartMax = 0.7f, medicationItem = medication };
  }

  static GameObject AnimalPrefab(string name, AnimalType type)
  {
    // Builds one animal variant: collider, audio, an animator with its states, the Animal
    // component with materials and pictures, a larger item collider, particles and a babies prefab
    // of its own.
    GameObject go = Host.CreatePrefab(name);
    Collider(go, 1.5f, 2f, 1.5f);
    Add<AudioSource>(go);
    Animator animator = Add<Animator>(go);
    animator.controller = new AnimatorController();
    // Three 1 s states, each with an AnimalAnimatorEvents behaviour that reports the matching
    // AnimalState.
    foreach (var s in new[] { ("touch", AnimalState.touch), ("feed", AnimalState.feed), ("wrong_item", AnimalState.wrongItem) })
    {
      State(animator.controller, s.Item1, 1f).behaviours.Add(new AnimalAnimatorEvents { state = s.Item2 });
    }
    // states[0] is "touch" because touch is the first state added to the fresh controller;
    // inserting a state before it would put these events on the wrong state.
    animator.controller.states[0].events.AddRange(    // touch: happy, with hearts
      new[] { new AnimationEvent { functionName = "OnHappy" }, new AnimationEvent { functionName = "StartParticleEffect", stringParameter = "Hearts" } });
    // what the animal does at a box position (Animal.SetTarget's "action" codes) once it stands there; at a deco (7)
    // it plays as an idle
    foreach (var s in new[] { (4, AnimalState.sleep), (5, AnimalState.eat), (6, AnimalState.drink), (7, AnimalState.idle1) })
    {
      // Names come from the code, e.g. code 5 gives "action5", which plays for 2 s once moving is
      // false and action is 5, and reports AnimalState.eat.
      animator.controller.states.Add(new AnimatorControllerState { name = "action" + s.Item1, length = 2f,
        behaviours = { new AnimalAnimatorEvents { state = s.Item2 } },
        when = new List<KeyValuePair<string, object>> { new("moving", false), new("action", s.Item1) } });
    }
    Animal animal = Add<Animal>(go);
    animal.type = type;
    animal.renderer = Add<MeshRenderer>(go);
    // Material names follow the variant, e.g. "Elephant_A_clean"; picAnimalType uses the enum
    // name, e.g. "pic_elephant".
    animal.matClean = new Material(name + "_clean");
    animal.matDirty = new Material(name + "_dirty");
    animal.matBabies = new Material(name + "_babies");
    animal.portrait = Tex("portrait_" + name);
    animal.picAnimalType = Tex("pic_" + type);
    // The item box is a child collider larger than the animal's own (2 x 2.5 x 2 against 1.5 x 2 x
    // 1.5) and gets the same "item_reciever" string as the box equipment.
    animal.itemBox = Collider(Obj("ItemBox", go.transform), 2f, 2.5f, 2f, "item_reciever");
    animal.particleOnItemDrag = ChildParticles("ItemDragParticles", go.transform, true);
    animal.particlesOnStroke = ChildParticles("StrokeParticles", go.transform, true);
    animal.particlesOnHappy = ChildParticles("HappyParticles", go.transform, false);
    animal.particlesOnHeal = ChildParticles("HealParticles", go.transform, false);
    // Each variant has its own babies prefab, e.g. "Elephant_A_Babies".
    animal.prefabBabies = BabiesPrefab(name + "_Babies");
    return go;
  }

  static GameObject BabiesPrefab(string name)
  {
    // A babies prefab has one 3 s "watch" state, two baby renderers placed at -0.3 and 0.3, and a
    // camera target above.
    GameObject go = Host.CreatePrefab(name);
    Collider(go, 1.2f, 1f, 1.2f);
    Add<AudioSource>(go);
    Babies babies = Add<Babies>(go);
    babies.animator = Add<Animator>(go);
    babies.animator.controller = new AnimatorController();
    State(babies.animator.controller, "watch", 3f).behaviours.Add(new BabiesAnimatorEvents { state = BabiesState.watch });
    babies.animalRenderers = new Renderer[] { Add<MeshRenderer>(Obj("Baby1", go.transform, -0.3f)), Add<MeshRenderer>(Obj("Baby2", go.transform, 0.3f)) };
    babies.camPosition = CamTarget("BabiesCam", go.transform, 0, 4, 0);
    return go;
  }

  static GameObject BuildTransporter()
  {
    // The transporter is placed at z = -10 and has four states, each naming the callback that ends
    // it.
    GameObject go = Host.CreatePrefab("Transporter");
    go.transform.position = new Vector3(0, 0, -10);
    Add<AudioSource>(go);
    Animator animator = Add<Animator>(go);
    animator.controller = new AnimatorController();
    State(animator.controller, "start", 4f, "OnArrival");
    // The 0.1 s instant start ends in the same OnArrival as the 4 s drive, so both ways in lead to
    // the same next step.
    State(animator.controller, "start_instant", 0.1f, "OnArrival");
    // Insert(0) puts the door sound ahead of the events State added, so OnPlaySound comes before
    // OnOpened in the list.
    State(animator.controller, "open", 1.5f, "OnOpened").events.Insert(0, new AnimationEvent { functionName = "OnPlaySound", objectReferenceParameter = Clip("doors"), floatParameter = 1f });
    State(animator.controller, "leave", 3f, "OnLeft");
    Add<AnimationEvents>(go);
    AnimalDelivery delivery = Add<AnimalDelivery>(go);
    delivery.camTarget = CamTarget("TransporterCam", go.transform, 0, 12, 0);
    delivery.particles = ChildParticles("Dust", go.transform, true);
    Collider(go, 4, 3, 8);
    return go;
  }

  //---houses and boxes------------------------------------------------------
  static AnimalHouse BuildHouse(Transform zoo, AnimalType type, float x, int numBoxes, AnimalData data)
  {
    // One house per animal type, e.g. "House_elephant"; its boxes hang under contentObject, not
    // under the house directly.
    AnimalHouse house = Add<AnimalHouse>(Obj("House_" + type, zoo, x, 0, 4));
    house.animalType = type;
    house.contentObject = Obj("Content", house.transform);
    house.camPosition = CamTarget("HouseCam", house.transform, 0, 20, 0);
    house.boxes = new AnimalBox[numBoxes];
    for (int i = 0; i < numBoxes; i++)
    {
      // Boxes are centred in steps of 8: with 3 boxes i = 0, 1, 2 gives x = -8, 0, 8; with 2, x =
      // -4, 4; with 1, x = 0. Names are the house name plus "_Box" and the index.
      house.boxes[i] = BuildBox(house.contentObject.transform, type, house.name + "_Box" + i, (i - (numBoxes - 1) * 0.5f) * 8f, data);
    }
    return house;
  }

  static AnimalBox BuildBox(Transform parent, AnimalType type, string name, float x, AnimalData data)
  {
    GameObject go = Obj(name, parent, x, 0, 0);
    Collider(go, 7, 1, 7);
    AnimalBox box = Add<AnimalBox>(go);
    Transform t = go.transform;
    box.animalType = type;
    box.camPosition = CamTarget("Cam", t, 0, 10, 0);
    box.camStrokePosition = CamTarget("CamStroke", t, 0, 5, 0);
    // The leave target gets -x, the box's own x negated: for the box at 8 it is -8.
    box.camPositionLeave = CamTarget("CamLeave", t, -x, 40, -4);
    // Only the ready position is kept in a field; the five idle, eat, drink and sleep positions
    // exist as children carrying their action.
    box.readyPosition = Position("Ready", t, 0, 0, AnimalActionType.ready);
    Position("Idle1", t, -2.5f, 1.5f, AnimalActionType.idle);
    Position("Idle2", t, 2.5f, 1.5f, AnimalActionType.idle);
    Position("Eat", t, -2.5f, -1.5f, AnimalActionType.eat);
    Position("Drink", t, 2.5f, -1.5f, AnimalActionType.drink);
    Position("Sleep", t, 0, 2.5f, AnimalActionType.sleep);
    box.posBabies = Obj("PosBabies", t, 1.5f, 0, 0.5f);
    // The litter slot alone gets charge -1 and, through Equipment, an Animator; food, water, bed
    // and deco start at 0.
    box.equipments = new BoxEquipment[] {
      Equipment("Food", t, BoxEquipmentType.food, -3.5f, -2f, 0),
      Equipment("Water", t, BoxEquipmentType.water, 3.5f, -2f, 0),
      Equipment("Litter", t, BoxEquipmentType.litter, 0, -2.5f, -1),
      Equipment("Bed", t, BoxEquipmentType.sleep, -3.5f, 2.5f, 0),
      Equipment("Deco", t, BoxEquipmentType.deco, 3.5f, 2.5f, 0) };
    // The trash bucket is a BoxEquipment of type trash but sits outside the equipments array.
    box.trashBucket = Equipment("TrashBucket", t, BoxEquipmentType.trash, 5.2f, 0, 0);
    box.dirt = new BoxDirt[] { Dirt("Dirt1", t, -1.5f, 1f), Dirt("Dirt2", t, 1.5f, -1f) };
    box.litterPiles = new LitterPile[] { Pile("Pile1", t, -1f, 2.2f), Pile("Pile2", t, 1.5f, 2.2f) };
    box.clipboard = Obj("Clipboard", t, -5.2f, 1f, -2f);    // in the box view below the HUD's left buttons, above the box and a neighbour's trough
    Collider(box.clipboard, 1f, 0.5f, 1.2f);
    // The hose stands at z = -3.5; objPosInActive holds its hidden spot further out at z = -9.
    WaterHose hose = Add<WaterHose>(Obj("WaterHose", t, 0, 3, -3.5f));
    hose.objPosInActive = Obj("HoseHidden", t, 0, 3, -9);
    hose.particles = ChildParticles("Water", hose.transform, true);
    box.waterHose = hose;
    box.todoMarker = Obj("Todo", t, 0, 3, 0);
    Add<MeshRenderer>(box.todoMarker);
    return box;
  }

  static BoxPosition Position(string name, Transform box, float x, float z, AnimalActionType action)
  {
    // Adds a BoxPosition at x, 0, z under the box and stores the animal action it stands for.
    BoxPosition p = Add<BoxPosition>(Obj(name, box, x, 0, z));
    p.action = action;
    return p;
  }

  static BoxEquipment Equipment(string name, Transform box, BoxEquipmentType type, float x, float z, int charge)
  {
    // Each slot takes dropped items through its "item_reciever" collider and has a fill object and
    // a drag marker above it.
    GameObject go = Obj(name, box, x, 0, z);
    Collider(go, 1.6f, 1f, 1.6f, "item_reciever");
    BoxEquipment e = Add<BoxEquipment>(go);
    e.type = type;
    e.charge = charge;
    e.fill = Obj("Fill", go.transform, 0, 0.5f, 0);
    e.dragMarker = Obj("DragMarker", go.transform, 0, 1.5f, 0);
    if (type == BoxEquipmentType.litter) { Add<Animator>(go).controller = new AnimatorController(); }
    return e;
  }

  static BoxDirt Dirt(string name, Transform box, float x, float z)
  {
    // A dirt patch: flat 2 x 0.1 x 2 collider marked "dirt" with the "dirt" material and a BoxDirt
    // component.
    GameObject go = Obj(name, box, x, 0, z);
    Collider(go, 2f, 0.1f, 2f, "dirt");
    Add<MeshRenderer>(go).material = new Material("dirt");
    return Add<BoxDirt>(go);
  }

  static LitterPile Pile(string name, Transform box, float x, float z)
  {
    // A litter pile: 1 x 0.3 x 1 collider marked "litter", a renderer and a LitterPile component.
    GameObject go = Obj(name, box, x, 0, z);
    Collider(go, 1f, 0.3f, 1f, "litter");
    Add<MeshRenderer>(go);
    return Add<LitterPile>(go);
  }

  //---inventory and items------------------------------------------------------
  static Inventory BuildInventory(Transform root)
  {
    // The inventory object carries its own drag recognizer and finger detectors besides the
    // Inventory component.
    GameObject go = Obj("Inventory", root);
    Add<DragRecognizer>(go);
    Add<FingerDownDetector>(go);
    Add<FingerUpDetector>(go);
    Add<AudioSource>(go);
    Inventory inv = Add<Inventory>(go);
    // Order matters: the lines after this change items by index, 3 = snack, 11 = straw_bed, 12 =
    // trough, 13 = tree.
    inv.items = new ItemData[] {
      Item("food", ItemType.food, Inventory.ItemTab.std, ItemFlurryType.food),
      Item("water", ItemType.water, Inventory.ItemTab.std, ItemFlurryType.water),
      Item("litter", ItemType.litter, Inventory.ItemTab.std, ItemFlurryType.litter),
      Item("snack", ItemType.snack, Inventory.ItemTab.std, ItemFlurryType.snack),
      Item("pill", ItemType.pill, Inventory.ItemTab.med, ItemFlurryType.medicine),
      Item("bandage", ItemType.bandage, Inventory.ItemTab.med, ItemFlurryType.medicine),
      Item("injection", ItemType.injection, Inventory.ItemTab.med, ItemFlurryType.medicine),
      Item("ointment", ItemType.ointment, Inventory.ItemTab.med, ItemFlurryType.medicine),
      Item("sponge", ItemType.sponge, Inventory.ItemTab.med, ItemFlurryType.medicine),
      Item("midwifery", ItemType.midwifery, Inventory.ItemTab.med, ItemFlurryType.medicine),
      Item("ball", ItemType.deco_std, Inventory.ItemTab.deco, ItemFlurryType.deco),
      Item("straw_bed", ItemType.deco_sleep, Inventory.ItemTab.deco, ItemFlurryType.deco),
      Item("trough", ItemType.deco_food, Inventory.ItemTab.deco, ItemFlurryType.deco),
      Item("tree", ItemType.deco_std, Inventory.ItemTab.deco, ItemFlurryType.deco) };
    // The snack gives weight and wellness at once and is only for elephants and hippos.
    inv.items[3].weightBonus = 0.05f;
    inv.items[3].wellnessBonus = 0.2f;
    inv.items[3].animals = new AnimalType[] { AnimalType.elephant, AnimalType.hippo };
    // The tree is the only item that is not free; the deco shop sells it for 50 at level 2.
    inv.items[13].free = false;
    inv.items[11].wellnessBonus = 0.1f;
    // The trough's two nightly weight bonuses are equal, 0.1 towards 0.5 from either side.
    inv.items[12].weightBonusUnderweight = 0.1f;
    inv.items[12].weightBonusOverweight = 0.1f;
    inv.numEntries = 5;
    inv.scrollStep = 1;
    inv.styleBG = Style("inventory_bg", 800, 120, 0, 40);
    inv.itemOffset = new Vector2(60, 10);
    inv.itemSpacing = 36;
    inv.itemStyle = Style(null, 100, 100);
    inv.styleItemMarker = Style("item_marker", 24, 24, 70, 4);
    inv.styleArrows = new GUIStyle[] { Style("arrow_left", 40, 100, 10, 50), Style("arrow_right", 40, 100, 0, 50, 10) };
    inv.texArrowsInactive = new Texture2D[] { Tex("arrow_left_off", 40, 100), Tex("arrow_right_off", 40, 100) };
    inv.styleTabs = new GUIStyle[] { Style("tab_deco", 100, 40, 100), Style("tab_std", 100, 40, 210), Style("tab_med", 100, 40, 320) };
    inv.texTabActive = new Texture2D[] { Tex("tab_deco_on", 100, 40), Tex("tab_std_on", 100, 40), Tex("tab_med_on", 100, 40) };
    inv.itemHighlightFactor = 0.2f;
    inv.itemHighlightSpeed = 5f;
    inv.soundDrag = Clip("drag");
    inv.soundDrop = Clip("drop");
    inv.soundDropFalse = Clip("drop_false");
    return inv;
  }

  static ItemData Item(string id, ItemType type, Inventory.ItemTab tab, ItemFlurryType flurry)
  {
    // Every item starts for AnimalType.all and free; its sprite is the whole 100 x 100 texture
    // "item_" plus the id, pivot centred.
    ItemData item = new ItemData { id = id, type = type, tab = tab, animals = new AnimalType[] { AnimalType.all }, free = true, flurryType = flurry };
    item.sprite = Sprite.Create(Tex("item_" + id, 100, 100), new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f));
    // Medicine items get healthBonus 1, applied at once.
    if (tab == Inventory.ItemTab.med) { item.healthBonus = 1f; }
    if (tab == Inventory.ItemTab.deco)
    {
      // A deco item gets its own prefab "Deco_" plus the id, a BoxPosition with action special1
      // and placing particles.
      item.prefab = Host.CreatePrefab("Deco_" + id);
      BoxPosition pos = Add<BoxPosition>(item.prefab);
      pos.action = AnimalActionType.special1;
      pos.particlesOnPlacing = ChildParticles("Placing", item.prefab.transform, false);
    }
    return item;
  }

  //---counters, interaction, HUD-----------------------------------------------------
  static ActionCounter BuildActionCounter(Transform root)
  {
    // Sets the XP per action, two-tier achievements and the gold per adopted animal type.
    ActionCounter counter = Add<ActionCounter>(Obj("ActionCounter", root));
    Add<AudioSource>(counter.gameObject);
    counter.actions = new ActionInfo[] {
      new ActionInfo { type = ActionType.giveFood, xp = 5 }, new ActionInfo { type = ActionType.giveWater, xp = 5 },
      new ActionInfo { type = ActionType.giveLitter, xp = 5 }, new ActionInfo { type = ActionType.giveSnack, xp = 10 },
      new ActionInfo { type = ActionType.heal, xp = 20 }, new ActionInfo { type = ActionType.strokeAnimal, xp = 2 },
      new ActionInfo { type = ActionType.tapAnimal, xp = 1 }, new ActionInfo { type = ActionType.sweepBox, xp = 10 },
      new ActionInfo { type = ActionType.cleanBox, xp = 10 }, new ActionInfo { type = ActionType.animalAccepted, xp = 15 },
      new ActionInfo { type = ActionType.animalAdopted, xp = 30 }, new ActionInfo { type = ActionType.finishedDay, xp = 20 } };
    // Reading ACH_FOOD through Achievement: 3 feedings give 10, 20 feedings give 50.
    counter.achievements = new AchievementInfo[] {
      Achievement("ACH_FOOD", ActionType.giveFood, 3, 10, 20, 50),
      Achievement("ACH_ADOPT", ActionType.adoption, 1, 100, 5, 300),
      Achievement("ACH_STROKE", ActionType.strokeAnimal, 5, 20, 25, 80),
      Achievement("ACH_WATER", ActionType.giveWater, 3, 10, 20, 50), Achievement("ACH_LITTER", ActionType.giveLitter, 3, 10, 20, 50),
      Achievement("ACH_TAP", ActionType.tapAnimal, 10, 10, 50, 50), Achievement("ACH_SWEEP", ActionType.sweepBox, 2, 20, 10, 60),
      Achievement("ACH_CLEAN", ActionType.cleanBox, 2, 20, 10, 60), Achievement("ACH_HEAL", ActionType.heal, 1, 30, 10, 100) };
    // Gold per adoption: elephant 150, zebra 100, hippo 200.
    counter.adoptionGold = new AdoptionGold[] {
      new AdoptionGold { animal = AnimalType.elephant, gold = 150 }, new AdoptionGold { animal = AnimalType.zebra, gold = 100 },
      new AdoptionGold { animal = AnimalType.hippo, gold = 200 } };
    counter.stylesBG = new GUIStyle[] { Style("ach_open", 600, 80, 0, 100, 0, 10), Style("ach_done", 600, 80, 0, 100, 0, 10), Style("ach_collected", 600, 80, 0, 100, 0, 10) };
    counter.styleMoney = Style(null, 80, 30, 500, 40);
    counter.styleTitle = Style(null, 400, 30, 20, 5);
    counter.soundAchievement = Clip("achievement");
    return counter;
  }

  static AchievementInfo Achievement(string loca, ActionType action, int count1, int reward1, int count2, int reward2)
  {
    // Two tiers of count and reward, counted for every animal type.
    return new AchievementInfo { loca = loca, action = action, animal = AnimalType.all, counts = new AchievementCount[] {
      new AchievementCount { count = count1, reward = reward1 }, new AchievementCount { count = count2, reward = reward2 } } };
  }

  static void BuildBoxInteraction(Transform root)
  {
    // One object holds the finger detectors, the three gesture recognizers, the hose sound and
    // BoxInteraction with its spade parts.
    GameObject go = Obj("BoxInteraction", root);
    // the game's script order: finger events before gestures, so OnFingerUp sees the spade or hose before the drag ends
    Add<FingerDownDetector>(go);
    Add<FingerUpDetector>(go);
    Add<TapRecognizer>(go);
    Add<DragRecognizer>(go);
    Add<SwipeRecognizer>(go);
    Add<AudioSource>(go).clip = Clip("hose");
    BoxInteraction bi = Add<BoxInteraction>(go);
    bi.styleBtnSpade = Style("spade", 100, 100, 0, 0, 0, 180);
    bi.texSpadeFull = Tex("spade_full", 100, 100);
    bi.sndDrag = Clip("spade_drag");
    bi.sndDrop = Clip("spade_drop");
  }
}

/// <summary>The tutorial, the deco shop and the options menu of the zoo scene.</summary>
public static partial class ZooScene
{
  static TutState Step(string loca, ActionType required, TutorialTarget target = TutorialTarget.none)
  {
    // Defaults for a step: no popup delay, no inventory tab, no target unless given; the required
    // action is what the step asks for.
    return new TutState { loca = loca, requiredAction = required, target = target, popupDelay = 0f, inventoryTab = Inventory.ItemTab.undef };
  }

  static TutState[] TutorialSteps()
  {
    // Sixteen steps, returned in the order of the array at the end; the button flags grow step by
    // step: back and map from the visit, clock-out from care, shop and achievements at the
    // clock-out.
    TutState welcome = Step("TUT_WELCOME", ActionType.closePopup);
    welcome.inTutorialBox = false;
    welcome.popupDelay = 1f;
    TutState truck = Step("TUT_TRUCK", ActionType.closeAnimalStats, TutorialTarget.btnDelivery);
    truck.inTutorialBox = false;
    truck.tutorialAction = TutorialAction.startFirstTransporter;
    TutState food = Step("TUT_FOOD", ActionType.giveFood, TutorialTarget.tabFood);
    food.highlightedItem = "food";
    food.inventoryTab = Inventory.ItemTab.std;
    TutState water = Step("TUT_WATER", ActionType.giveWater);
    water.highlightedItem = "water";
    water.inventoryTab = Inventory.ItemTab.std;
    // The pill matches the elephant's affliction 0, AFFL_COLD, whose medication is ItemType.pill.
    TutState medicine = Step("TUT_MEDICINE", ActionType.giveMedication);
    medicine.highlightedItem = "pill";
    medicine.inventoryTab = Inventory.ItemTab.med;
    TutState clipboard = Step("TUT_CLIPBOARD", ActionType.closeAnimalStats, TutorialTarget.clipboard);
    // Only this step and care set pretendInactive; only this step is skipped on load.
    clipboard.pretendInactive = true;
    clipboard.skipOnLoad = true;
    TutState litter = Step("TUT_LITTER", ActionType.giveLitter);
    litter.highlightedItem = "litter";
    litter.inventoryTab = Inventory.ItemTab.std;
    TutState visit = Step("TUT_VISIT", ActionType.enterBox, TutorialTarget.box);    // particles fly to the zebra's box
    visit.inTutorialBox = false;
    visit.btnBackActive = true;
    visit.btnMapActive = true;
    TutState request = Step("TUT_REQUEST", ActionType.animalAdopted, TutorialTarget.btnRequest);
    request.inTutorialBox = false;
    request.tutorialAction = TutorialAction.forceRequestTutorialAnimal2;
    request.btnBackActive = true;
    TutState sweep = Step("TUT_SWEEP", ActionType.sweepBox);
    sweep.inTutorialBox = false;
    TutState hose = Step("TUT_HOSE", ActionType.cleanBox);
    hose.inTutorialBox = false;
    // the zebra's box is clean again: specialAnimals[1] comes back in it (its name, localized by the new game
    // already, is localized once more: the loca holds "Stripes" as an id of its own)
    TutState truck2 = Step("TUT_TRUCK2", ActionType.closeAnimalStats, TutorialTarget.btnDelivery);
    truck2.inTutorialBox = false;
    truck2.popupDelay = 1f;
    truck2.tutorialAction = TutorialAction.startSecondTransporter;
    TutState care = Step("TUT_CARE", ActionType.clockoutAllowed);
    care.inTutorialBox = false;
    care.pretendInactive = true;
    care.btnClockoutActive = care.btnBackActive = care.btnMapActive = true;
    TutState clockout = Step("TUT_CLOCKOUT", ActionType.finishedDay, TutorialTarget.btnClockout);
    clockout.inTutorialBox = false;
    clockout.btnClockoutActive = clockout.btnBackActive = clockout.btnMapActive = true;
    clockout.btnShopActive = clockout.btnAchievementsActive = true;
    // after the clock-out: tomorrow's request for Jumbo; its popup comes before the clock-out popup
    TutState request1 = Step("TUT_END", ActionType.closePopup);
    request1.inTutorialBox = false;
    request1.tutorialAction = TutorialAction.forceRequestTutorialAnimal1;
    // The last step has no loca and requires no action; its tutorialAction ends the tutorial.
    TutState end = Step(null, ActionType.none);
    end.inTutorialBox = false;
    end.tutorialAction = TutorialAction.endTutorial;
    return new TutState[] { welcome, truck, food, water, medicine, clipboard, litter, visit, request, sweep, hose, truck2, care, clockout, request1, end };
  }

  static void BuildDecoShop(Transform root, AnimalData data)
  {
    // One category for all animal types; the ids match inventory items: the ball at level 1
    // without costs, the tree at level 2 for 50.
    DecoShop shop = Add<DecoShop>(Obj("DecoShop", root));
    shop.categories = new DecoCategory[] { new DecoCategory { type = AnimalType.all, items = new DecoShopItem[] {
      new DecoShopItem { id = "ball", icon = Tex("icon_ball"), level = 1 },
      new DecoShopItem { id = "tree", icon = Tex("icon_tree"), level = 2, costs = 50 } } } };
  }

  static void BuildOptionsMenu(Transform root)
  {
    // The options start button sits at -14, 2, 13 with no parent and a 3 x 1 x 2 collider.
    OptionsMenu menu = Add<OptionsMenu>(Obj("OptionsMenu", root));
    menu.urlPolicy = "https://example.org/zoo/privacy";
    menu.ui = Add<OptionsMenuUI>(menu.gameObject);
    menu.ui.objStartButton = Obj("OptionsStartButton", null, -14, 2, 13);
    Collider(menu.ui.objStartButton, 3, 1, 2);
  }
}

/// <summary>The HUD's popups of the zoo scene.</summary>
public static partial class ZooScene
{
  static PopupStyleInfo El(string hint, TextAnchor anchor, float w, float h, int left, int top)
  {
    // One popup element: a hint, an anchor and a style of w by h at left, top.
    return new PopupStyleInfo { hint = hint, anchor = anchor, style = Style(null, w, h, left, top) };
  }

  static PopupInfo Popup(PopupType type, params PopupStyleInfo[] elements)
  {
    // Each popup starts with a "bg" element styled "popup_" plus the type, so the given elements
    // follow it at index 1 and on.
    List<PopupStyleInfo> styles = new List<PopupStyleInfo> { new PopupStyleInfo { hint = "bg", anchor = TextAnchor.UpperLeft, style = Style("popup_" + type, 0, 0) } };
    styles.AddRange(elements);
    // Every popup is 600 x 400, centred, fades downward at speed 3 and plays "popup_" plus its
    // type; its id is the enum name.
    return new PopupInfo { id = type.ToString(), type = type, size = new Vector2(600, 400), offset = new RectOffset(), anchor = TextAnchor.MiddleCenter,
      styles = styles.ToArray(), fadeDirection = Direction.down, fadeSpeed = 3f, sound = Clip("popup_" + type) };
  }

  static void BuildHUD(Transform root)
  {
    // Five popups; animalStats has nine elements besides its background, tutor only a text.
    HUD hud = Add<HUD>(Obj("HUD", root));
    hud.styleDim = Style("dim", 0, 0);
    hud.popups = new PopupInfo[] {
      Popup(PopupType.animalStats, El("title", TextAnchor.UpperLeft, 300, 40, 200, 20), El("icon", TextAnchor.UpperLeft, 160, 160, 20, 20),
        El("days", TextAnchor.UpperLeft, 300, 30, 200, 70), El("weight", TextAnchor.UpperLeft, 300, 30, 200, 110),
        El("wellness", TextAnchor.UpperLeft, 300, 30, 200, 150), El("health", TextAnchor.UpperLeft, 300, 30, 200, 190),
        El("afflictionIcon", TextAnchor.UpperLeft, 60, 60, 200, 230), El("affliction", TextAnchor.UpperLeft, 220, 30, 270, 245),
        El("truck", TextAnchor.UpperLeft, 160, 100, 20, 200)),
      Popup(PopupType.adoption, El("title", TextAnchor.UpperLeft, 560, 40, 20, 20), El("icon", TextAnchor.UpperLeft, 160, 160, 20, 70),
        El("text", TextAnchor.UpperLeft, 380, 160, 200, 70)),
      Popup(PopupType.clockout, El("title", TextAnchor.UpperLeft, 560, 40, 20, 20), El("text", TextAnchor.UpperLeft, 560, 200, 20, 70)),
      Popup(PopupType.levelup, El("title", TextAnchor.UpperLeft, 560, 40, 20, 20), El("text", TextAnchor.UpperLeft, 560, 40, 20, 70),
        El("news", TextAnchor.UpperLeft, 560, 100, 20, 130)),
      Popup(PopupType.tutor, El("text", TextAnchor.UpperLeft, 560, 280, 20, 20)) };
  }
}
