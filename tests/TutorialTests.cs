using UnityEngine;
using Xunit;

public class TutorialTests
{
  static void Ok() { Zoo.TapGui(712, 544); Host.Run(1.5f); }
  static void Button(float y) { Zoo.TapGui(100, y); Host.Run(1.5f); }    // HUD's left buttons: back 130, map 200, delivery 270, request 340, clock-out 410
  static void Drag(int slot, Vector3 world) { Vector2 p = Zoo.Screen(world); Host.Drag(222 + 136 * slot, 60, p.x, p.y, 0.5f); Host.Run(1.5f); }
  static void Step(int state, string text) { Assert.Equal(state, Tutorial.actState); Assert.Equal(LocaManager.GetString(text), Tutorial.actText); }

  static void Delivery(string name)
  {
    Button(270);
    Host.Run(3f);
    Assert.Contains("\"" + name + "\"", Host.Dump());    // the truck's stats popup
    Ok();
  }

  [Fact]
  public void PlayedThroughFromANewGame()
  {
    Zoo.NewDevice(tutorial: true);
    Zoo.Start();
    AnimalBox elephant = ParkManager.instance.houses[0].boxes[0], zebra = ParkManager.instance.houses[1].boxes[0];
    Host.Run(1f);    // the welcome popup comes after its delay
    Step(0, "TUT_WELCOME");
    Assert.True(HUD.IsPopupActive());
    Ok();
    Step(1, "TUT_TRUCK");
    Ok();
    Zoo.Tap(elephant.transform.position);    // refused: an empty box, no HUD button but delivery and news
    Host.Run(1f);
    Assert.Null(ParkManager.actAnimalBox);
    Assert.DoesNotContain("\"Shop\"", Host.Dump());
    Assert.DoesNotContain("\"Map\"", Host.Dump());
    Assert.Contains("[marker]", Host.Dump());    // pulsing on the delivery button
    Delivery("Jumbo");
    Assert.Equal(elephant, ParkManager.actAnimalBox);
    Step(2, "TUT_FOOD");
    Ok();
    Zoo.TapGui(482, 628);    // refused: the med tab
    Host.Run(0.5f);
    Assert.Contains("[tab_std_on]", Host.Dump());
    Assert.Contains("[marker]", Host.Dump());    // on the food tab
    Drag(0, elephant.equipments[0].transform.position);
    Step(3, "TUT_WATER");
    Ok();
    Drag(1, elephant.equipments[1].transform.position);
    Step(4, "TUT_MEDICINE");
    Ok();
    Drag(0, elephant.animal.transform.position);    // the pill on the med tab
    Step(5, "TUT_CLIPBOARD");
    Ok();
    Assert.Contains("[marker]", Host.Dump());    // on the clipboard
    Zoo.Tap(elephant.clipboard.transform.position);
    Host.Run(1.5f);
    Ok();    // the stats popup
    Step(6, "TUT_LITTER");

    // stopped in the middle: the step comes back with its popup, in the tutorial box
    Host.Pause(true);
    Zoo.Restart(tutorial: true);
    elephant = ParkManager.instance.houses[0].boxes[0];
    zebra = ParkManager.instance.houses[1].boxes[0];
    Step(6, "TUT_LITTER");
    Assert.True(HUD.IsPopupActive());
    Assert.Equal(elephant, ParkManager.actAnimalBox);
    Ok();
    Drag(2, elephant.equipments[2].transform.position);
    Step(7, "TUT_VISIT");
    Ok();
    ParticleSystem particles = Object.FindObjectOfType<TutorialTargetMarker>().GetComponent<ParticleSystem>();
    Assert.True(particles.isPlaying);    // flying from the look-at point towards the zebra's box, off screen
    Assert.True(particles.transform.position.x > HeadTracker.GetLookatPosition().x);
    Button(130);    // back
    Host.Run(2f);
    Zoo.Tap(zebra.transform.position);
    Host.Run(3f);
    Assert.Equal(zebra, ParkManager.actAnimalBox);
    Step(8, "TUT_REQUEST");
    Ok();
    Button(340);
    Zoo.Log();
    Zoo.TapGui(312, 544);    // refused: deny
    Host.Run(1.5f);
    Assert.DoesNotContain("adoptionDenied", Zoo.Log());
    Assert.True(ParkManager.IsRequestActive());
    Ok();    // accept: Stripes is adopted
    Assert.Null(zebra.animal);
    Step(9, "TUT_SWEEP");
    Ok();
    Ok();    // the level-up popup (the adoption's XP) waited behind it

    foreach (LitterPile pile in zebra.litterPiles)    // from the spade (GUI 512, 538) over a pile into the bucket
    {
      Host.Drag(1.5f, new Vector2(512, 230), Zoo.Screen(pile.transform.position), Zoo.Screen(zebra.trashBucket.transform.position));
      Host.Run(0.5f);
    }
    Step(10, "TUT_HOSE");
    Ok();
    foreach (BoxDirt dirt in zebra.dirt)
    {
      Vector2 p = Zoo.Screen(dirt.transform.position);
      Host.Drag(p.x - 50, p.y, p.x + 50, p.y, 5f);    // moving, 1 s delay, 2 s hosing
      Host.Run(0.5f);
    }
    Assert.True(zebra.cleaned);
    Step(11, "TUT_TRUCK2");
    Host.Run(1f);
    Ok();
    Delivery("Stripes");    // the new game's zebra comes back, its name localized twice
    Assert.Equal("Stripes", zebra.animal.animalName);
    Step(12, "TUT_CARE");
    Ok();
    Drag(0, zebra.equipments[0].transform.position);
    Drag(1, zebra.equipments[1].transform.position);
    Drag(2, zebra.equipments[2].transform.position);
    Step(13, "TUT_CLOCKOUT");
    Ok();
    Zoo.Log();
    Button(410);
    Step(14, "TUT_END");
    Assert.True(ParkManager.IsRequestActive());    // tomorrow's request for Jumbo
    Ok();    // the step without a required action ends the tutorial at once
    Assert.False(Tutorial.isActive);
    Assert.Equal(16, Tutorial.actState);
    Assert.Contains("Action: tutorialDone", Zoo.Log());
    while (HUD.IsPopupActive()) Ok();    // a level-up, the clock-out popup: day 2, the clock running, every button there
    Assert.Equal(2, DayManager.numDays);
    float time = DayManager.GetRelDayTime();
    Host.Run(1f);
    Assert.True(DayManager.GetRelDayTime() > time);
    foreach (string b in new[] { "Map", "Request", "Shop", "Achievements" }) Assert.Contains("\"" + b, Host.Dump());
  }

  static void Restart(TutState[] states)    // the app stopped (saving) and started again with these steps
  {
    Host.Pause(true);
    Zoo.Restart(load: false);
    Host.LoadScene(1);
    Object.FindObjectOfType<Tutorial>().states = states;
    Host.Run(0.5f);
  }

  [Fact]
  public void RulesOfTheSteps()
  {
    Zoo.NewDevice();
    Zoo.Start();
    AnimalBox[] boxes = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.SelectMany(ParkManager.instance.houses, h => h.boxes));
    ParkManager.AddAnimal(new AnimalInfo { animalType = AnimalType.elephant, name = "Jumbo", affliction = 0, weight = 0.5f, wellness = 0.5f, health = 0.5f }, true);
    boxes[1].equipments[2].SetCharge(0);    // an empty box, not swept nor cleaned
    boxes[1].SetCleaned(false);

    // no tutorial: every action allowed; the clock-out waits for each chore of every box, in this order
    Assert.True(Tutorial.IsAllowedAction(ActionType.enterBox));
    System.Action[] chores = {
      () => { foreach (AnimalBox b in boxes) b.equipments[0].SetCharge(1); },
      () => { foreach (AnimalBox b in boxes) b.equipments[1].SetCharge(1); },
      () => boxes[0].animal.OnItem(Inventory.GetItemData("pill")),
      () => { foreach (AnimalBox b in boxes) if (b.animal != null) b.equipments[2].SetCharge(1); },
      () => boxes[1].equipments[2].SetCharge(-1),
      () => boxes[1].SetCleaned(true) };
    string[] todo = { "TODO_FOOD", "TODO_WATER", "TODO_MED", "TODO_LITTER", "TODO_CLEAN", "TODO_CLEAN" };
    for (int i = 0; i < chores.Length; i++)
    {
      Assert.False(Tutorial.CheckFinishDay());
      Assert.Equal(LocaManager.GetString(todo[i]), Tutorial.actText);
      chores[i]();
    }
    Assert.True(Tutorial.CheckFinishDay());

    TutState[] states = {
      new TutState { inTutorialBox = false },    // no required action: moves on at once
      new TutState { inTutorialBox = false, requiredAction = ActionType.giveFood, loca = "TUT_FOOD", showPopup = false, skipOnLoad = true },
      new TutState { inTutorialBox = false, requiredAction = ActionType.closeAnimalStats, pretendInactive = true, skipOnLoad = true, btnClockoutActive = true },
      new TutState { inTutorialBox = false, requiredAction = ActionType.giveLitter } };
    Object.FindObjectOfType<Tutorial>().states = states;
    Tutorial.SetState(0, false);
    Step(1, "TUT_FOOD");
    Assert.False(Tutorial.CheckFinishDay());    // all done, but the step keeps the clock-out closed
    Assert.False(Tutorial.IsAllowedAction(ActionType.giveWater));
    Assert.False(Tutorial.OnAction(ActionType.giveWater, AnimalType.elephant));
    Assert.True(Tutorial.OnAction(ActionType.giveFood, AnimalType.elephant));
    Assert.Equal(2, Tutorial.actState);
    Assert.True(Tutorial.IsAllowedAction(ActionType.giveWater));    // pretendInactive
    Assert.True(Tutorial.CheckFinishDay());

    Tutorial.SetState(1, false);
    Restart(states);
    Assert.Equal(2, Tutorial.actState);    // skipOnLoad moves on one step, not two
    Tutorial.SetState(3, false);
    Restart(states);
    Assert.Equal(3, Tutorial.actState);

    // a step highlighting the food names no tab: the highlight opens the food's tab
    states[0] = new TutState { inTutorialBox = false, requiredAction = ActionType.giveFood, highlightedItem = "food", showPopup = false, inventoryTab = Inventory.ItemTab.undef };
    Tutorial.SetState(0, false);
    ParkManager.EnterBox(ParkManager.instance.houses[1].boxes[0]);
    Host.Run(4f);
    Assert.Contains("[tab_std_on]", Host.Dump());
  }
}
