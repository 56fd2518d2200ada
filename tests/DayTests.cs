using UnityEngine;
using Xunit;

/// <summary>The day cycle, delivery, adoption, the day's events across runs and the rules under them.</summary>
public class DayTests
{
  // HUD buttons at x 100: delivery y 270, request 340, clock-out 410; popup OK/accept (712,544), deny (312,544)
  static void Gui(float x, float y, float seconds = 1.5f) { Zoo.TapGui(x, y); Host.Run(seconds); }
  static AnimalBox Box(int house, int box = 0) => ParkManager.instance.houses[house].boxes[box];
  static void Give(AnimalBox box, int equipment, string item) =>    // what an item dropped from the inventory does
    box.equipments[equipment].OnItem(Inventory.GetItemData(item), false);
  static string[] Day() => Object.FindObjectOfType<DayManager>().GetSaveData().Split('|');    // dayTime|counter|day|played|ready
  static string Ready(string name) => "§0&§0&§-1&§0&§0&1$" + name + "&1&0&2&0.5&1&1&-1&0&0&!";

  /// <summary>The savegame an earlier run left: the park's entry (boxes in house order) and the day's.</summary>
  static void Saved(string boxes, string day, int version = 50)
  {
    PlayerPrefs.SetString(Savegame.playerPrefsKey, RC4.Encrypt("zoo-savegame", "1\n|" + boxes + "\n3\n" + day + "\n"));
    PlayerPrefs.SetInt(Savegame.playerPrefsKeyVersion, version);
  }

  [Fact]
  public void ClockOutWithAChoreMissingMarksItsBox_AllDoneSavesRunsTheNightAndStartsTheNextDay()
  {
    Zoo.NewDevice();
    Zoo.Start();
    AnimalBox zebra = Box(1);
    Animal stripes = zebra.animal;
    Assert.Contains("\"Day 1\"", Host.Dump());
    Give(zebra, 0, "food");
    Give(zebra, 1, "water");
    DayManager.SetEvening();    // the day's hours are over: clock-out offered, the litter still missing
    Host.Run(0.2f);
    Gui(100, 410);
    Assert.Contains("\"Some boxes still need fresh litter.\"", Host.Dump());
    Assert.True(zebra.todoMarker.activeSelf);
    Assert.False(Box(0).todoMarker.activeSelf);
    Gui(712, 544);
    Give(zebra, 2, "litter");
    Give(zebra, 3, "straw_bed");
    ParkManager.EnterBox(Box(0));    // clocked out in another house: the zebra's bed still gives its bonus
    Host.Run(2f);
    Zoo.Log();
    Gui(100, 410);
    Assert.Contains("SAVE!!!", Zoo.Log());
    Assert.Contains("\"All animals are cared for. Time to go home!\"", Host.Dump());
    Assert.Equal(1, stripes.days);    // the night: 0.5 + 0.1 food - 0.2, 0.6 + 0.3 care - 0.2 + 0.1 bed
    Assert.Equal(0.4f, stripes.weight, 4);
    Assert.Equal(0.8f, stripes.wellness, 4);
    Assert.Equal(0, zebra.equipments[0].charge);
    Assert.False(zebra.todoMarker.activeSelf);
    Assert.DoesNotContain("ShowIntertitial", Zoo.Log());
    Host.Pause(true);    // stopped at the popup: the save before the night stays
    Assert.DoesNotContain("SAVE!!!", Zoo.Log());
    Gui(712, 544);
    Assert.Contains("\"Day 2\"", Host.Dump());
    Assert.Contains("AdmobWrapper: ShowIntertitial()", Zoo.Log());
    Assert.False(DayManager.ReadyToFinish());
    Assert.DoesNotContain("\"Clock out\"", Host.Dump());
    Give(zebra, 0, "food");
    Give(zebra, 1, "water");
    Give(zebra, 2, "litter");
    HUD.ShowPopup(PopupType.levelup);
    DayManager.FinishDay();
    Zoo.Log();
    Host.Pause(true);    // the clock-out's popup waits behind another: the save before the night stays
    Assert.DoesNotContain("SAVE!!!", Zoo.Log());
  }

  [Fact]
  public void TruckComesOnTheTimer_DeliveryOpensItsDoors_AcceptPutsTheAnimalInAFreeBox()
  {
    Zoo.NewDevice();
    Zoo.Start();
    Host.Run(10f);
    Assert.Null(ParkManager.newAnimal);
    Host.Run(20f);
    AnimalInfo info = ParkManager.newAnimal;
    Assert.True(info.ready);
    Assert.Contains("\"Delivery\"", Host.Dump());
    Gui(100, 270, 0.2f);
    Assert.Equal(CamState.transporter, CamControl.state);
    Host.Run(4f);
    Assert.Equal("doors", ParkManager.transporter.GetComponent<AudioSource>().lastOneShot.name);
    string screen = Host.Dump();
    Assert.Contains("\"" + info.name + "\"", screen);
    Assert.Contains("[portrait_Elephant_", screen);
    Assert.Contains("[" + AnimalData.instance.transporterPics[info.deliveryVar].name + "]", screen);
    Assert.Contains("\"Accept\"", screen);
    Zoo.Log();
    Gui(712, 544, 0.5f);
    Assert.Contains("elephant added to box House_elephant_Box0", Zoo.Log());
    Assert.Equal(info.name, Box(0).animal.animalName);
    Assert.Same(Box(0), ParkManager.actAnimalBox);
    Assert.Null(ParkManager.newAnimal);
    Host.Run(3.5f);
    Assert.True(ParkManager.transporter == null);    // it drove off
  }

  [Fact]
  public void RequestForAReadyAnimal_AcceptPaysAndLeavesTheBoxDirty_DenyKeepsTheAnimal()
  {
    Zoo.NewDevice();
    Saved(Ready("Jumbo") + Ready("Lotte") + Ready("Stripes"), "0|3|2|0|0");    // every box taken: requests only
    Zoo.Start();
    Host.Run(4f);
    Assert.True(ParkManager.IsRequestActive());
    Gui(100, 340);
    AnimalBox asked = ParkManager.actAnimalBox;    // the request took us into its box
    string screen = Host.Dump();
    Assert.Contains("\"" + ParkManager.requestedText + "\"", screen);
    Assert.Contains(asked.animal.animalName, ParkManager.requestedText);
    Assert.Contains("[" + AnimalData.instance.adoptionPics[ParkManager.requestPic].iconN.name + "]", screen);
    Host.Run(20f);    // the animal idles at its ready place past idleCounterMax
    Gui(712, 544);
    Assert.DoesNotContain("[inventory_bg]", Host.Dump());    // the emptied box shows the spade alone
    Assert.Null(asked.animal);
    Assert.Equal(asked.animalType == AnimalType.zebra ? 100 : 150, Store.IngameStore.GetCoins());
    Assert.False(asked.cleaned);
    Assert.True(asked.dirt[0].gameObject.activeSelf);
    Assert.False(ParkManager.IsRequestActive());

    Host.Run(40f);    // the next event: the dirty box is not free, so another request
    Gui(100, 340);
    Animal kept = ParkManager.actAnimalBox.animal;
    Zoo.Log();
    Gui(312, 544);
    Assert.Contains("Action: adoptionDenied", Zoo.Log());
    Assert.False(ParkManager.IsRequestActive());
    Assert.True(kept != null && kept == ParkManager.actAnimalBox.animal);
    Assert.Equal(asked.animalType == AnimalType.zebra ? 100 : 150, Store.IngameStore.GetCoins());
  }

  [Fact]
  public void OpenRequestDirtyBoxCoinsAndTheDayComeBackInTheNextRun()
  {
    Zoo.NewDevice();
    Saved(Ready("Jumbo") + Ready("Lotte") + Ready("Stripes"), "0|3|2|0|0");
    Zoo.Start();
    Host.Run(4f);
    (string, int) request = (ParkManager.requestedText, ParkManager.requestPic);
    Host.Pause(true);
    Zoo.Restart();
    Assert.Equal(request, (ParkManager.requestedText, ParkManager.requestPic));
    Assert.Contains("\"Request\"", Host.Dump());
    Gui(100, 340);
    AnimalBox asked = ParkManager.actAnimalBox;
    Gui(712, 544);
    (string, int) box = (asked.name, Store.IngameStore.GetCoins());
    string[] day = Day();
    Host.Pause(true);
    Zoo.Restart();
    asked = System.Array.Find(Object.FindObjectsOfType<AnimalBox>(), b => b.name == box.Item1);
    Assert.Null(asked.animal);
    Assert.False(asked.cleaned);
    Assert.Equal(box.Item2, Store.IngameStore.GetCoins());
    Assert.False(ParkManager.IsRequestActive());
    Assert.Equal(2, DayManager.numDays);
    Assert.InRange(float.Parse(Day()[0]) - float.Parse(day[0]), 0f, 0.6f);    // the day goes on from where it was
    Assert.InRange(float.Parse(day[1]) - float.Parse(Day()[1]), 0f, 0.6f);
  }

  [Fact]
  public void EventPick_IsBoxFree_AnimalReadyForAdoption()
  {
    Zoo.NewDevice();
    Zoo.Start();
    Animal stripes = Box(1).animal;
    // free: the two empty elephant boxes; not the zebra's (taken, Stripes at 0.87), nor the locked hippo's
    Assert.Equal(2, ParkManager.GetNumPossibleAnimalEvents());
    Box(0).SetCleaned(false);
    Assert.Equal(1, ParkManager.GetNumPossibleAnimalEvents());
    Assert.False(ParkManager.AnimalReadyForAdoption(stripes));
    Assert.False(ParkManager.AnimalReadyForAdoption(null));
    stripes.SetData(new AnimalInfo { name = "Stripes", weight = 0.5f, wellness = 0.99f, health = 0.99f, affliction = -1 });
    Assert.False(ParkManager.AnimalReadyForAdoption(stripes));    // condition 0.99, health not full
    stripes.SetData(new AnimalInfo { name = "Stripes", weight = 0.9f, wellness = 1f, health = 1f, affliction = -1 });
    Assert.False(ParkManager.AnimalReadyForAdoption(stripes));    // condition 0.73
    stripes.SetData(new AnimalInfo { name = "Stripes", weight = 0.5f, wellness = 0.8f, health = 1f, affliction = -1 });
    Assert.True(ParkManager.AnimalReadyForAdoption(stripes));

    ParkManager.RemoveAvailableAnimalType(AnimalType.elephant);    // no free box left: a request
    ParkManager.StartAnimalEvent();
    Assert.True(ParkManager.IsRequestActive());
    Assert.Contains("Stripes", ParkManager.requestedText);
    float counter = float.Parse(Day()[1]);
    Assert.True(counter >= 20f);
    ParkManager.StartAnimalEvent();    // one event at a time: the timer is extended
    Assert.Equal(counter + 5f, float.Parse(Day()[1]), 3);
    ParkManager.OnRequestAccepted(false);

    stripes.SetData(new AnimalInfo { name = "Stripes", weight = 0.5f, wellness = 0.5f, health = 1f, affliction = -1 });
    ParkManager.StartAnimalEvent();    // nothing to do: extended, no event
    Assert.Equal(counter + 10f, float.Parse(Day()[1]), 3);
    Assert.False(ParkManager.IsRequestActive());
    Assert.Null(ParkManager.newAnimal);
    ParkManager.AddAvailableAnimalType(AnimalType.elephant);    // no ready animal: a truck for the free box
    ParkManager.StartAnimalEvent();
    Assert.Equal(AnimalType.elephant, ParkManager.newAnimal.animalType);
    Assert.False(ParkManager.IsRequestActive());

    ParkManager.OnAccommodationAccepted(false);    // the elephant in the clean box; the other cleaned: one free box once the truck is gone
    Box(0).SetCleaned(true);
    Host.Run(4f);
    stripes.SetData(new AnimalInfo { name = "Stripes", weight = 0.5f, wellness = 0.8f, health = 1f, affliction = -1 });
    for (int i = 0; i < 9; i++) { ParkManager.ForceRequest(AnimalType.zebra); ParkManager.OnRequestAccepted(false); }
    ParkManager.StartAnimalEvent();    // both possible: the free box and the nine requests since the last truck weigh for a truck, 10 of 11
    Assert.NotNull(ParkManager.newAnimal);
    Assert.False(ParkManager.IsRequestActive());
  }

  [Fact]
  public void ClockOutNeedsTheMinimumDayTimeAndNoOpenEvent()
  {
    Zoo.NewDevice();
    Zoo.Start();
    ParkManager.RemoveAvailableAnimalType(AnimalType.elephant);    // no truck today
    AnimalBox zebra = Box(1);
    Give(zebra, 0, "food");
    Give(zebra, 1, "water");
    Give(zebra, 2, "litter");
    Assert.False(DayManager.ReadyToFinish());    // all done, but under clockoutSecondsMin into the day
    Host.Run(60f);
    ParkManager.ForceRequest(AnimalType.zebra);
    Give(zebra, 1, "water");
    Assert.False(DayManager.ReadyToFinish());    // a request is open
    ParkManager.OnRequestAccepted(false);
    Give(zebra, 1, "water");
    Assert.True(DayManager.ReadyToFinish());
    Host.Run(0.2f);
    Assert.Contains("\"Clock out\"", Host.Dump());
  }

  [Fact]
  public void VideoOnEvenDaysAfterDayThree_OnceADay()
  {
    Zoo.NewDevice();
    Zoo.Start();
    bool[] offered = new bool[5];
    for (int d = 0; d < 5; d++)
    {
      DayManager.StartNewDay();    // days 2..6
      offered[d] = DayManager.rewardedVideoActive;
    }
    Assert.Equal(new[] { false, false, true, false, true }, offered);
    Host.Run(0.2f);
    Assert.Contains("\"Video\"", Host.Dump());
    Gui(924, 340);
    Assert.Contains("Ad Finished. Rewarding player...", Zoo.Log());
    Assert.False(DayManager.rewardedVideoActive);
    Assert.DoesNotContain("\"Video\"", Host.Dump());
    Host.Pause(true);
    Zoo.Restart();
    Assert.Equal(6, DayManager.numDays);
    Assert.False(DayManager.rewardedVideoActive);    // not twice on day 6, after a restart too
    DayManager.StartNewDay();
    DayManager.StartNewDay();
    Assert.True(DayManager.rewardedVideoActive);
  }

  [Fact]
  public void SavegamesBeforeVersion50HaveNoSex()
  {
    Zoo.NewDevice();
    Saved("§0&§0&§-1&§0&§0&1$Jumbo&1&3&0.2&0.3&0.4&1&2&1&!!§0&§0&§-1&§0&§0&1$Stripes&0&5&0.5&0.6&1&-1&!!|elephant&Lotte&1&0.3&0.4&0.5&0&1", "0|100|3|0|0", 49);
    Zoo.Start();
    Animal jumbo = Box(0).animal, stripes = Box(1).animal;
    Assert.Equal(("Jumbo", 0, 1, 3, 1, 2, 1), (jumbo.animalName, jumbo.sex, jumbo.variation, jumbo.days, jumbo.affliction, jumbo.numSnacks, jumbo.numMedication));
    Assert.Equal((0.2f, 0.3f, 0.4f), (jumbo.weight, jumbo.wellness, jumbo.health));
    Assert.Equal((5, 0, 0), (stripes.days, stripes.numSnacks, stripes.numMedication));    // older still: no counts
    AnimalInfo lotte = ParkManager.newAnimal;
    Assert.Equal(("Lotte", 0, 1, 0, 1, true), (lotte.name, lotte.sex, lotte.variation, lotte.affliction, lotte.deliveryVar, lotte.ready));
    Assert.Equal(0.3f, lotte.weight);
    Assert.Contains("$Jumbo&0&1&3&", ParkManager.instance.GetSaveData());    // written in the new form

    ParkManager.instance.SetSaveData(49, "||dragon&Puff&0&0&0&0&0&0");
    Assert.Contains("dragon is not a member of AnimalType", Zoo.Log());
    Assert.Null(ParkManager.newAnimal);
  }
}
