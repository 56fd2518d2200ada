/*
 * Checks store purchases, interstitial and rewarded ads, analytics events and the cross promotion
 * by tapping fixed GUI points and boxes. The helpers pair each tap with a short run so the UI has
 * reacted before the asserts. Coins unlock a locked animal, and the store reports that ownership
 * again after a restart; an unpaid billing purchase changes nothing. Interstitials are shown on
 * new days and reloaded after a set delay or error delay, and the full version stops them.
 * Analytics sessions send their counters when they end, and an open cross promotion blocks other
 * input until it is closed.
 */
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class StoreTests
{
  /// <summary>
  /// houses[2] is the hippo's house; tapping its box opens the store while the hippo is locked.
  /// </summary>
  static void TapHippoBox() { Zoo.Tap(ParkManager.instance.houses[2].boxes[0].transform.position); Host.Run(0.2f); }
  static void Store(float x) { Zoo.TapGui(x, 570); Host.Run(0.2f); }    // the store's buttons: coins 300, billing 500, close 700
  static void Hud(float y) { Zoo.TapGui(900, y); Host.Run(0.2f); }      // HUD's right buttons: close 40, shop 130, news 270, video 340

  [Fact]
  public void LockedAnimalBoughtWithCoinsIsUnlockedAndStaysOwnedAfterARestart()
  {
    Zoo.NewDevice();
    Zoo.Start();
    Hud(130);
    Assert.True(HUD.IsStoreVisible());
    // The shop button opens the store on the locked hippo.
    Assert.Contains("Store: Show animal_hippo", Zoo.Log());
    Store(700);
    Assert.False(HUD.IsStoreVisible());

    TapHippoBox();
    Assert.True(HUD.IsStoreVisible());
    // A locked box is not entered; the store opens instead.
    Assert.Null(ParkManager.actAnimalBox);
    Assert.Contains("Flurry: logEvent BuyAtBox {hippo=Click}", Zoo.Log());
    Assert.Contains("\"Price: 300 coins\"", Host.Dump());
    Game.AddCoins(300);    // what adoptions and achievements pay
    // The coins button spends exactly the price of 300, which leaves 0 coins.
    Store(300);
    Assert.False(HUD.IsStoreVisible());
    Assert.Equal(0, global::Store.IngameStore.GetCoins());
    Assert.True(ParkManager.IsAnimalAvailable(AnimalType.hippo));
    Assert.Contains("Flurry: logEvent buyStoreWithCoins {animal=hippo}", Zoo.Log());

    TapHippoBox();
    Assert.Equal(AnimalType.hippo, ParkManager.actAnimalBox.animalType);
    // Waits at most 40 seconds for a truck, stopping as soon as one has arrived.
    for (int i = 0; i < 40 && ParkManager.newAnimal == null; i++) Host.Run(1f);
    Assert.Equal(AnimalType.hippo, ParkManager.newAnimal.animalType);    // the first truck brings a hippo

    Zoo.Restart();    // killed before any save: a new game, the store tells the park what it owns
    Assert.Equal(1, DayManager.numDays);
    Assert.True(ParkManager.IsAnimalAvailable(AnimalType.hippo));
    TapHippoBox();
    // The hippo is owned now, so the tap enters its box instead of opening the store.
    Assert.False(HUD.IsStoreVisible());
    Assert.Equal(AnimalType.hippo, ParkManager.actAnimalBox.animalType);
  }

  [Fact]
  public void CoinBuyNeedsThePriceAndTheBillingBuyStaysUnpaid()
  {
    Zoo.NewDevice();
    Zoo.Start();
    // 299 coins is one below the price of 300.
    Game.AddCoins(299);
    TapHippoBox();
    Store(300);
    Assert.Contains("Store: not enough coins for animal_hippo", Zoo.Log());
    Assert.True(HUD.IsStoreVisible());
    Assert.Equal(299, global::Store.IngameStore.GetCoins());
    // The billing button's purchase is reported as unpaid, so nothing is unlocked.
    Store(500);
    Assert.Contains("Billing: animal_hippo not paid", Zoo.Log());
    Assert.False(global::Store.IngameStore.IsOwned("animal_hippo"));
    Assert.False(ParkManager.IsAnimalAvailable(AnimalType.hippo));
    Assert.False(SpecialIapHandler.fullVersionActive || SpecialIapHandler.adsDisabled);
    Store(700);
    // After the store closes, the hippo's box is still locked and is not entered.
    TapHippoBox();
    Assert.Null(ParkManager.actAnimalBox);
  }

  [Fact]
  public void InterstitialFromDayTwoReloadedAndTheVideoMarksItsDay()
  {
    Zoo.NewDevice();
    // A three-second reload delay: the next load must be missing at 2.5 s after the show and
    // present at 3.5 s.
    AdmobWrapper.interstitialDelay = 3;
    Zoo.Start();
    string log = Zoo.Log();
    // The first interstitial is loaded at start as number 1 but is not shown on day 1.
    Assert.Contains("AdmobWrapper: LoadNewInterstitial() ca-app-pub-zoo/interstitial nr.1", log);
    Assert.Contains("AdmobWrapper: InterstitialLoaded()", log);
    Assert.DoesNotContain("Interstitial: Show", log);
    for (int day = 2; day <= 4; day++)
    {
      DayManager.StartNewDay();    // as the clock-out popup's OK does
      Assert.Contains("Interstitial: Show", Zoo.Log());
      Host.Run(2.5f);
      Assert.DoesNotContain("LoadNewInterstitial", Zoo.Log());
      Host.Run(1f);
      // Each new day loads the next number, so day 2 loads nr.2 and day 4 loads nr.4.
      Assert.Contains("nr." + day, Zoo.Log());
      // Only the last of the three new days in this run turns on the rewarded video.
      Assert.Equal(day == 4, DayManager.rewardedVideoActive);
    }
    Assert.Contains("\"Video\"", Host.Dump());
    Hud(340);
    Assert.Contains("Ad Finished. Rewarding player...", Zoo.Log());
    Assert.False(DayManager.rewardedVideoActive);
    // The day of the watched video is kept in PlayerPrefs.
    Assert.Equal(4, PlayerPrefs.GetInt("lastVideoDay"));
    Assert.DoesNotContain("\"Video\"", Host.Dump());
  }

  [Fact]
  public void FullVersionUnlocksEveryAnimalAndStopsAds()
  {
    Zoo.NewDevice();
    AdmobWrapper.interstitialDelay = 1;
    Zoo.Start();
    DayManager.StartNewDay();    // shown and closed: a reload is pending
    // The paid flag is cleared in the finally block so it cannot outlive this test.
    Billing.SetPaidForTest("full_version", true);
    try
    {
      Assert.True(ParkManager.IsAnimalAvailable(AnimalType.hippo));
      // The reload that was pending after the show is refused once the full version is paid.
      Host.Run(1.5f);
      Assert.Contains("LoadNewInterstitial() - not activated", Zoo.Log());
      DayManager.StartNewDay();
      string log = Zoo.Log();
      Assert.Contains("ShowIntertitial() - not activated", log);
      Assert.DoesNotContain("Interstitial: Show", log);
    }
    finally { Billing.SetPaidForTest("full_version", false); }
  }

  [Fact]
  public void FailedLoadRetriesAfterTheErrorDelay()
  {
    Zoo.NewDevice();
    // With a two-second error delay, the retry must be missing at 1 s and present at 2 s.
    AdmobWrapper.interstitialErrorDelay = 2;
    InterstitialAd.failLoads = true;
    Zoo.Start();
    Assert.Contains("InterstitialFailedToLoad - No fill for ca-app-pub-zoo/interstitial", Zoo.Log());
    InterstitialAd.failLoads = false;
    Host.Run(1f);
    Assert.DoesNotContain("nr.2", Zoo.Log());
    Host.Run(1f);
    Assert.Contains("AdmobWrapper: InterstitialLoaded()", Zoo.Log());
    DayManager.StartNewDay();
    Assert.Contains("Interstitial: Show", Zoo.Log());
  }

  [Fact]
  public void AnalyticsSessionAndActionEventsWithTheirParameters()
  {
    Zoo.NewDevice();
    // The scene is loaded without running, so the log shows analytics init followed by the session
    // start, in that order.
    Host.LoadScene(1);
    string log = Zoo.Log();
    Assert.Contains("Flurry: init ZOO-FREE-KEY\nFlurry: onStartSession", log);
    Host.Run(0.5f);
    // The tap lands two units left of the zebra's box and enters it, which is logged as enterBox.
    Zoo.Tap(ParkManager.instance.houses[1].boxes[0].transform.position + new Vector3(-2, 0, 0));
    Host.Run(0.2f);
    log = Zoo.Log();
    Assert.Contains("Flurry: logEvent startNewDay {animal=none}", log);
    Assert.Contains("Flurry: logEvent enterBox {animal=zebra}", log);
  }

  [Fact]
  public void SessionCountersAndTimedEventsSentWhenTheSessionEnds()
  {
    Zoo.NewDevice();
    Zoo.Start();
    // Counters added with false are summed (2 + 3 gives 5); those added with true keep the last
    // value (7).
    FlurryHandler.AddSessionEvent("boxes", 2, false);
    FlurryHandler.AddSessionEvent("boxes", 3, false);
    FlurryHandler.AddSessionEvent("level", 4, true);
    FlurryHandler.AddSessionEvent("level", 7, true);
    FlurryHandler.StartTimedEvent("Day", new System.Collections.Generic.Dictionary<string, string> { { "nr", "1" } });
    FlurryHandler.EndTimedEvent("Day");
    // Pausing ends the session: the timed event is sent first, then Close with the counters, then
    // the session end.
    Host.Pause(true);
    string log = Zoo.Log();
    Assert.Contains("Flurry: logEvent Day {nr=1} timed\nFlurry: endTimedEvent Day", log);
    Assert.Contains("Flurry: logEvent Close {boxes=5, level=7}\nFlurry: onEndSession", log);
    FlurryHandler.LogEvent("SnowGlobe");
    Assert.DoesNotContain("SnowGlobe", Zoo.Log());    // no session
    Host.Pause(false);
    Assert.Contains("Flurry: onStartSession", Zoo.Log());
    // Destroying the handler also sends Close; the step lets the destroy take effect.
    Object.Destroy(Object.FindObjectOfType<FlurryHandler>().gameObject);
    Host.Step();
    Assert.Contains("Flurry: logEvent Close", Zoo.Log());
  }

  [Fact]
  public void CrossPromotionLocksHudAndFocusWhileFullAndReleases()
  {
    Zoo.NewDevice();
    Zoo.Start();
    Assert.Contains("CrossPromo: Init zoo-free en", Zoo.Log());    // the first Google config that isn't the full version's
    // The news button opens the cross promotion in its full view, which hides the Shop button.
    Hud(270);
    Assert.Contains("CrossPromo: full", Zoo.Log());
    Assert.DoesNotContain("\"Shop\"", Host.Dump());
    TapHippoBox();
    Hud(130);
    Assert.False(HUD.IsStoreVisible());    // neither the box nor the HUD get the touches
    // The close button at GUI y 40 ends the cross promotion and brings back the Shop button and
    // taps on boxes.
    Hud(40);
    Assert.DoesNotContain("\"Close\"", Host.Dump());
    Assert.Contains("\"Shop\"", Host.Dump());
    TapHippoBox();
    Assert.True(HUD.IsStoreVisible());
  }
}
