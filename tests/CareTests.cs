/*
 * Plays the zoo game through the host. Each test starts a new device and game, then taps and drags
 * at screen points, runs the frame loop for a while and checks the boxes, the animals, the
 * inventory, the text from Zoo.Log and the drawn GUI from Host.Dump. Give, Tab and NewGameInBox
 * turn inventory slots and tabs into the fixed GUI coordinates they are drawn at, so moving the
 * bar or its slots changes where these tests touch. Some steps call game methods directly, so the
 * rules are checked without input.
 */
using UnityEngine;
using Xunit;

/// <summary>Inventory and care, cleaning; then the rules under them.</summary>
public class CareTests
{
  /// <summary>
  /// In these tests house 0 takes the elephants that are added, and house 1 holds the zebra.
  /// </summary>
  static AnimalBox Box(int house) { return ParkManager.instance.houses[house].boxes[0]; }

  /// <summary>Drags the item in the inventory bar's slot onto a world position and waits for the bar to come back.</summary>
  static void Give(int slot, Vector3 world)
  {
    Vector2 p = Zoo.Screen(world);
    // Slot i is picked up at x 222 + 136 i, so slot 2 starts at 494; the 3 seconds afterwards give
    // the bar time to return.
    Host.Drag(222 + 136 * slot, 60, p.x, p.y, 0.5f);
    Host.Run(3f);
  }

  /// <summary>
  /// Tab index i is tapped at x 262 + 110 i, so index 2 is tapped at 482.
  /// </summary>
  static void Tab(Inventory.ItemTab tab) { Zoo.TapGui(262 + 110 * (int)tab, 628); Host.Run(0.5f); }

  static AnimalBox NewGameInBox(int house)
  {
    Zoo.NewDevice();
    Zoo.Start();
    Zoo.Tap(Box(house).transform.position);
    Host.Run(3f);
    Zoo.Log();
    return Box(house);
  }

  [Fact]
  public void DraggedItemsFillTheEquipmentFeedAndCureTheAnimalAndPlaceDecos()
  {
    Zoo.NewDevice();
    Zoo.Start();
    // Mama starts at weight 0.5, wellness 0.2, health 0.4 and affliction 5, the values that the
    // later asserts step from.
    ParkManager.AddAnimal(new AnimalInfo { animalType = AnimalType.elephant, name = "Mama", weight = 0.5f, wellness = 0.2f, health = 0.4f, affliction = 5, sex = 1 }, true);
    AnimalBox box = Box(0);
    Animal mama = box.animal;
    Zoo.Tap(box.transform.position);
    Host.Run(3f);
    Tab(Inventory.ItemTab.std);
    Zoo.Log();

    Give(1, box.equipments[0].transform.position);                 // water onto the food: refused
    Assert.Equal(0, box.equipments[0].charge);
    Assert.Contains("FALSCH", Zoo.Log());
    Assert.False(box.IsActionDone(ActionType.giveFood));
    // Slots 0 to 2 of the standard tab go to the first three equipments in order; the third one's
    // fill is read through GetLitterCharge rather than its charge.
    for (int i = 0; i < 3; i++) { Give(i, box.equipments[i].transform.position); }
    Assert.Equal(new[] { 1, 1, 1 }, new[] { box.equipments[0].charge, box.equipments[1].charge, box.GetLitterCharge() });
    string log = Zoo.Log();
    foreach (string s in new[] { "giveFood\n", "giveWater\n", "giveLitter\n", "RICHTIG" }) { Assert.Contains(s, log); }
    foreach (ActionType a in new[] { ActionType.giveFood, ActionType.giveWater, ActionType.giveLitter }) { Assert.True(box.IsActionDone(a)); }
    Assert.Equal(0.6f, mama.weight, 3);                             // food: weightOnFood, wellness from all three
    Assert.Equal(0.5f, mama.wellness, 3);

    Give(3, mama.transform.position);                               // snacks: the second one half the wellness
    Give(3, mama.transform.position);
    // Wellness going from 0.5 to 0.8 means 0.2 for the first snack and 0.1 for the second.
    Assert.Equal(0.7f, mama.weight, 3);
    Assert.Equal(0.8f, mama.wellness, 3);

    Tab(Inventory.ItemTab.med);
    Give(0, mama.transform.position);                               // a pill for a pregnancy: refused
    Assert.Equal(5, mama.affliction);
    Assert.False(box.IsActionDone(ActionType.giveMedication));
    Zoo.TapGui(882, 708);                                           // scroll to the midwifery
    Host.Run(0.5f);
    Assert.Contains("[item_midwifery]", Host.Dump());
    Give(4, mama.transform.position);
    // The midwifery turns affliction 5 into -6, and a Babies object appears.
    Assert.Equal(-6, mama.affliction);
    Assert.NotNull(Object.FindObjectOfType<Babies>());
    Assert.True(box.IsActionDone(ActionType.giveMedication));
    Assert.Contains("Action: heal", Zoo.Log());
    Give(4, mama.transform.position);                               // one medicine a day
    Assert.Contains("FALSCH", Zoo.Log());

    Tab(Inventory.ItemTab.deco);
    Give(1, box.equipments[3].transform.position);                  // the straw bed into the sleep slot
    Assert.Equal("straw_bed", box.equipments[3].decoID);
    Assert.NotNull(box.equipments[3].decoObject);
    Assert.True(Inventory.GetItemData("straw_bed").inUse);
    Assert.Contains("[item_marker]", Host.Dump());
    Assert.Contains("Action: placeDeco", Zoo.Log());

    ParkManager.OnDayFinished();                                    // the night: food and water gone, the bed's bonus
    Assert.Equal(0, box.equipments[0].charge + box.equipments[1].charge);
    Assert.Equal(0.7f, mama.wellness, 3);
  }

  [Fact]
  public void AfterAnAdoptionTheSpadeAndTheHoseCleanTheBox()
  {
    Zoo.NewDevice();
    Zoo.Start();
    AnimalBox box = Box(1);
    ParkManager.ForceRequest(AnimalType.zebra);
    ParkManager.OnRequestAccepted(true);
    Zoo.Tap(box.transform.position);
    Host.Run(3f);
    Assert.False(Inventory.IsVisible());
    Assert.Contains("[spade]", Host.Dump());

    Vector2 bucket = Zoo.Screen(box.trashBucket.transform.position);
    foreach (LitterPile pile in box.litterPiles)
    {
      // Each drag starts at (512, 230), passes over the pile and ends on the bucket; the two piles
      // leave the bucket at a charge of 2.
      Host.Drag(1f, new Vector2(512, 230), Zoo.Screen(pile.transform.position), bucket);
      Host.Run(1f);
    }
    Assert.Equal(2, box.trashBucket.charge);
    Assert.Equal(-1, box.GetLitterCharge());
    Assert.True(box.IsHoseVisible());
    Assert.Contains("Action: sweepBox", Zoo.Log());

    foreach (BoxDirt dirt in box.dirt)
    {
      Vector2 d = Zoo.Screen(dirt.transform.position);
      // Each scrub goes to the dirt, one pixel to the right and back over 4 seconds, and the dirt
      // must be inactive afterwards.
      Host.Drag(4f, new Vector2(512, 300), d, d + Vector2.right, d);
      Host.Run(1f);
      Assert.False(dirt.gameObject.activeSelf);
    }
    Assert.True(box.cleaned);
    Assert.Contains("Action: cleanBox", Zoo.Log());
    // One more second lets the bar come back and the hose go.
    Host.Run(1f);
    Assert.True(Inventory.IsAtPosition() && Inventory.IsVisible());
    Assert.False(box.IsHoseVisible());
  }

  [Fact]
  public void ActionsAreDoneByTheBoxStateAndSweepingLeavesTheLitterAtMinusOne()
  {
    Zoo.NewDevice();
    Zoo.Start();
    AnimalBox zebra = Box(1), empty = Box(2);
    // An empty box counts every action as done, so only boxes with an animal or with dirt ask for
    // work.
    Assert.True(empty.IsActionDone(ActionType.giveFood) && empty.IsActionDone(ActionType.sweepBox) && empty.IsActionDone(ActionType.cleanBox));
    Assert.False(zebra.IsActionDone(ActionType.giveFood) || zebra.IsActionDone(ActionType.giveWater) || zebra.IsActionDone(ActionType.giveLitter));
    Assert.True(zebra.IsActionDone(ActionType.giveMedication) && zebra.IsActionDone(ActionType.sweepBox) && zebra.IsActionDone(ActionType.cleanBox));

    zebra.SetCleaned(false);                                        // held true with an animal
    Assert.True(zebra.cleaned);
    zebra.RemoveAnimal();                                           // dirty, litter to sweep
    Assert.False(zebra.cleaned);
    Assert.True(zebra.dirt[0].gameObject.activeSelf && zebra.trashBucket.gameObject.activeSelf);
    Assert.True(zebra.IsActionDone(ActionType.giveFood) && zebra.IsActionDone(ActionType.giveLitter));
    Assert.False(zebra.IsActionDone(ActionType.sweepBox) || zebra.IsActionDone(ActionType.cleanBox));
    zebra.litterPiles[0].FadeOut();
    // OnLitterRemoved answers true only once the last pile has faded.
    Assert.False(zebra.OnLitterRemoved());
    zebra.litterPiles[1].FadeOut();
    Assert.True(zebra.OnLitterRemoved());
    Assert.Equal(-1, zebra.GetLitterCharge());
    Assert.True(zebra.IsActionDone(ActionType.sweepBox));
    // Sweeping leaves the dirt in place, so the box is not yet clean and OnCleaned gives false.
    Assert.False(zebra.IsActionDone(ActionType.cleanBox) || zebra.OnCleaned());
    zebra.OnDayFinished();
    // The night does not refill a swept box's litter; it stays at -1.
    Assert.Equal(-1, zebra.GetLitterCharge());
  }

  [Fact]
  public void DecoWeightBonusesPullTowardsAHalfAndMedicineWorksOnceADay()
  {
    AnimalBox box = NewGameInBox(1);
    Animal zebra = box.animal;
    // With the nightly losses at zero, only the trough's bonus moves the weight.
    ParkManager.instance.animalWeightLossPerNight = 0f;
    ParkManager.instance.animalWellnessLossPerNight = 0f;
    Assert.True(box.equipments[0].OnItem(Inventory.GetItemData("trough"), false));
    Assert.False(box.equipments[0].OnItem(Inventory.GetItemData("trough"), false));    // already placed
    Assert.False(box.equipments[4].OnItem(Inventory.GetItemData("trough"), false));    // not a deco slot's item
    // Pairs of start weight and weight after one night: 0.8 and 0.3 move 0.1 towards 0.5, while
    // 0.55 and 0.45 stay where they are.
    foreach ((float start, float night) in new[] { (0.8f, 0.7f), (0.55f, 0.55f), (0.3f, 0.4f), (0.45f, 0.45f) })
    {
      // Adding the difference sets the weight to the start value.
      zebra.AddWeight(start - zebra.weight);
      box.OnDayFinished();
      Assert.Equal(night, zebra.weight, 3);
    }

    AnimalBox elephant = Box(0);
    ParkManager.AddAnimal(AnimalData.instance.specialAnimals[0], true);             // a cold, health 0.5
    Animal jumbo = elephant.animal;
    ItemData pill = Inventory.GetItemData("pill");
    // With a health bonus of 0.3, the cold's health of 0.5 ends at 0.8.
    pill.healthBonus = 0.3f;
    Assert.False(jumbo.OnItem(Inventory.GetItemData("bandage")));
    Assert.True(jumbo.OnItem(pill));
    Assert.False(jumbo.OnItem(pill));
    Assert.Equal(0.8f, jumbo.health, 3);
    // After a night the one-medicine-a-day limit is reset, and the next pill ends the cold at
    // affliction -1.
    elephant.OnDayFinished();
    Assert.True(jumbo.OnItem(pill));
    Assert.Equal(-1, jumbo.affliction);
    Assert.True(elephant.IsActionDone(ActionType.giveMedication));
  }

  [Fact]
  public void TheInventoryListsTheAnimalsItemsOfATabAndClampsItsOffset()
  {
    AnimalBox box = NewGameInBox(1);
    string deco = Host.Dump();
    Assert.Contains("[item_trough]", deco);
    Assert.DoesNotContain("[item_tree]", deco);                    // not available yet
    Inventory.AddItem("tree");
    Inventory.Reload();
    Host.Step();
    Assert.Contains("[item_tree]", Host.Dump());
    Tab(Inventory.ItemTab.std);
    string std = Host.Dump();
    Assert.Contains("[item_litter]", std);
    Assert.DoesNotContain("[item_snack]", std);                     // elephants and hippos only
    Assert.DoesNotContain("[item_ball]", std);

    Tab(Inventory.ItemTab.med);                                     // 6 items, 5 slots
    // An offset of 9 is clamped to 1, the most that 6 items in 5 slots allow, which shows the
    // midwifery, hides the pill and turns the right arrow off.
    Inventory.SetOffset(9);
    Host.Step();
    string med = Host.Dump();
    Assert.Contains("[item_midwifery]", med);
    Assert.DoesNotContain("[item_pill]", med);
    Assert.Contains("[arrow_right_off]", med);
    // An offset of -2 is clamped to 0, which brings the pill back.
    Inventory.SetOffset(-2);
    Host.Step();
    Assert.Contains("[item_pill]", Host.Dump());
    Tab(Inventory.ItemTab.std);                                     // fewer items than slots: always 0
    Inventory.SetOffset(1);
    Host.Step();
    // The food's group starts at x 172 and is 100 wide, so it is centred on 222, the x where Give
    // picks up slot 0.
    Assert.Contains("Group (172, 658, 100, 100) [item_food]", Host.Dump());
  }
}
