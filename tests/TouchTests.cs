/*
 * Checks touch handling in the park and the boxes, the gesture recognizers on their own, and the
 * focus manager. Tapping boxes enters them or opens the store, swipes move between neighbouring
 * boxes, and the back and map buttons lead out to the overview. Taps, strokes and drags act on the
 * animal, the clipboard, the deco slot and the babies. A plain object with recognizers shows how
 * taps, drags and swipes are told apart by distance and speed. The focus test shows that a request
 * is granted on the next step, and that requests made while the focus is held or locked are
 * dropped.
 */
using UnityEngine;
using Xunit;

public class TouchTests
{
  /// <summary>
  /// Swipe(-200) drags from x 712 to 312 in 0.2 s, fast enough to count as a swipe, then waits for
  /// the camera to settle.
  /// </summary>
  static void Swipe(float dx) { Host.Drag(512 - dx, 400, 512 + dx, 400, 0.2f); Host.Run(1.5f); }

  [Fact]
  public void BoxesEnterSwipeBackAndLockedOpensStore()
  {
    Zoo.NewDevice();
    Zoo.Start();
    AnimalBox[] el = ParkManager.instance.houses[0].boxes;
    Zoo.Tap(ParkManager.instance.houses[2].boxes[0].transform.position + new Vector3(-2.5f, 0, 0));  // beside the news button
    Host.Run(0.2f);
    Assert.True(Store.IngameStoreUI.IsVisible());
    Assert.Contains("Store: Show animal_hippo", Zoo.Log());
    Assert.Null(ParkManager.actAnimalBox);
    Store.IngameStoreUI.Hide();

    // el[0] is the first elephant box, which starts out empty.
    Zoo.Tap(el[0].transform.position);
    Host.Run(1.5f);
    Assert.Same(el[0], ParkManager.actAnimalBox);
    // After 1.5 s the camera has reached the box's camera point exactly.
    Assert.Equal(el[0].camPosition.transform.position, CamControl.instance.transform.position);
    Assert.Contains("inventory_bg", Host.Dump());
    Swipe(-200);
    Assert.Same(el[1], ParkManager.actAnimalBox);
    // A second left swipe does not move past el[1].
    Swipe(-200);
    Assert.Same(el[1], ParkManager.actAnimalBox);
    Swipe(200);
    Assert.Same(el[0], ParkManager.actAnimalBox);
    Assert.Equal(CamState.box, CamControl.state);

    // GUI (100, 130) is the back button, which leaves to the box's leave position.
    Zoo.TapGui(100, 130);
    Host.Run(1.5f);
    Assert.Null(ParkManager.actAnimalBox);
    Assert.Equal(CamState.park, CamControl.state);
    Assert.Equal(el[0].camPositionLeave.transform.position, CamControl.instance.transform.position);
    // The map button returns the camera to the overview at (0, 40, 0).
    Zoo.TapGui(100, 200);
    Host.Run(1.5f);
    Assert.Equal(new Vector3(0, 40, 0), CamControl.instance.transform.position);
  }

  [Fact]
  public void AnimalTapStrokeClipboardDecoAndBabies()
  {
    Zoo.NewDevice();
    Zoo.Start();
    AnimalBox box = ParkManager.instance.houses[1].boxes[0];
    Animal zebra = box.animal;
    Zoo.Tap(box.transform.position);
    Host.Run(1.5f);
    // Clears the log so the actions below are matched only against new entries.
    Zoo.Log();

    Zoo.Tap(zebra.transform.position);
    Assert.Contains("Action: tapAnimal", Zoo.Log());
    Host.Run(1.5f);
    Assert.NotNull(GameObject.Find("Hearts(Clone)"));    // the touch state's end: happy, with hearts

    Vector2 p = Zoo.Screen(zebra.transform.position);
    // Moving back and forth across the zebra within 1.2 s makes a stroke, not a tap.
    Host.Drag(1.2f, p - new Vector2(40, 0), p + new Vector2(40, 0), p);
    Assert.True(CamControl.instance.transform.position.y < 9f);  // went down to the stroke view
    Assert.Contains("Action: strokeAnimal", Zoo.Log());
    Host.Run(1.5f);
    Assert.Equal(CamState.box, CamControl.state);
    Assert.Equal(box.camPosition.transform.position, CamControl.instance.transform.position);

    // Tapping the clipboard opens the stats popup; the tap at (712, 224) closes it.
    Zoo.Tap(box.clipboard.transform.position);
    Host.Run(0.5f);
    Assert.Contains("bg[popup_animalStats]", Host.Dump());
    Host.Tap(712, 224);
    Host.Run(1f);
    Assert.False(HUD.IsPopupActive());

    Host.Drag(0.5f, new Vector2(222, 60), Zoo.Screen(box.equipments[4].transform.position));   // the ball onto the deco slot
    Host.Run(2f);
    GameObject deco = box.equipments[4].decoObject;
    Zoo.Tap(deco.transform.position);
    // Five seconds lets the zebra walk over to the ball after the tap.
    Host.Run(5f);
    Assert.Contains("Action: decoInteraction", Zoo.Log());
    Assert.Equal(deco.transform.position, zebra.transform.position);

    // a mother whose pregnancy is cured has her babies beside her
    ParkManager.AddAnimal(new AnimalInfo { animalType = AnimalType.elephant, name = "Mum", health = 1f, affliction = -6, sex = 1 }, true);
    AnimalBox el = ParkManager.instance.houses[0].boxes[0];
    // The map button first leaves the zebra's box, so the elephant's box can be tapped in the
    // overview.
    Zoo.TapGui(100, 200);
    Host.Run(1.5f);
    Zoo.Tap(el.transform.position + new Vector3(-2.5f, 0, 0));
    Host.Run(1.5f);
    Assert.Same(el, ParkManager.actAnimalBox);
    // Tapping the babies moves the camera to their view, and it returns to the box on its own.
    Zoo.Tap(el.GetComponentInChildren<Babies>().transform.position);
    Host.Run(1.5f);
    Assert.Equal(CamState.babies, CamControl.state);
    Assert.Contains("Action: tapBabies", Zoo.Log());
    Host.Run(2.5f);
    Assert.Equal(CamState.box, CamControl.state);
    Assert.Equal(el.camPosition.transform.position, CamControl.instance.transform.position);
    // A second elephant fills the next box, which the swipe then enters.
    ParkManager.AddAnimal(new AnimalInfo { animalType = AnimalType.elephant, name = "Otto", health = 1f, affliction = -1 }, true);
    Swipe(-200);
    Zoo.Tap(ParkManager.actAnimalBox.clipboard.transform.position);    // the second box's, beside the first's trough
    Host.Run(0.5f);
    Assert.Contains("\"Otto\"", Host.Dump());
    Host.Tap(712, 224);
    Host.Run(1f);

    // in the overview the animals walk between their box positions
    Zoo.TapGui(100, 200);
    var seen = new System.Collections.Generic.HashSet<Vector3>();
    // Thirty one-second samples with more than 10 distinct positions show that the zebra keeps
    // moving.
    for (int i = 0; i < 30; i++) { Host.Run(1f); seen.Add(zebra.transform.position); }
    Assert.True(seen.Count > 10);
  }

  [Fact]
  public void TapDragAndSwipeAreToldApart()
  {
    Zoo.NewDevice();
    // Recognizers on a bare object are checked apart from the game's own input.
    GameObject go = new GameObject("Gestures");
    string log = "";
    go.AddComponent<TapRecognizer>().OnGesture += g => log += "tap ";
    go.AddComponent<SwipeRecognizer>().OnGesture += g => log += "swipe" + g.Direction + " ";
    // Updated phases are skipped so the log shows only the start and end of a drag.
    go.AddComponent<DragRecognizer>().OnGesture += g => log += g.Phase == ContinuousGesturePhase.Updated ? "" : "drag" + g.Phase + " ";
    go.AddComponent<FingerDownDetector>().OnFingerDown += e => log += "down ";
    go.AddComponent<FingerUpDetector>().OnFingerUp += e => log += "up" + e.Position + " ";
    // One step lets the components start before any touch arrives.
    Host.Step();
    // Clears the log, performs the touch and returns what the handlers logged.
    string Run(System.Action touch) { log = ""; touch(); return log.Trim(); }

    Assert.Equal("down tap up(100.0, 100.0)", Run(() => Host.Tap(100, 100)));
    // 300 px in 0.2 s is both a drag and a swipe.
    Assert.Equal("down dragStarted swipeRight dragEnded up(400.0, 110.0)", Run(() => Host.Drag(100, 100, 400, 110, 0.2f)));
    Assert.Equal("down dragStarted swipeDown dragEnded up(400.0, 100.0)", Run(() => Host.Drag(400, 400, 400, 100, 0.2f)));
    Assert.Equal("down dragStarted dragEnded up(400.0, 100.0)", Run(() => Host.Drag(100, 100, 400, 100, 1f)));   // too slow for a swipe
    // held still too long for a tap: the drag that never started stays silent
    Assert.Equal("down up(105.0, 100.0)", Run(() => Host.Drag(100, 100, 105, 100, 1f)));
  }

  /// <summary>
  /// Counts how often the object is given the focus.
  /// </summary>
  class Taker { public int n; public void OnGetFocus() { n++; } }

  [Fact]
  public void FocusGoesOnceToTheHighestRequestAndWaitsForTheRelease()
  {
    Zoo.NewDevice();
    Zoo.Start();
    Taker world = new Taker(), hud = new Taker(), gui = new Taker();
    FocusManager.RequestFocus(world, FocusPriority.active);
    FocusManager.RequestFocus(hud, FocusPriority.hud);
    FocusManager.RequestFocus(gui, FocusPriority.gui);
    // Of the three requests made in the same frame, only the hud request is granted, and only
    // once.
    Host.Run(0.2f);
    Assert.Equal((0, 1, 0), (world.n, hud.n, gui.n));
    Assert.Equal(FocusPriority.hud, FocusManager.GetFocusPriority());
    FocusManager.RequestFocus(world, FocusPriority.achievements);   // dropped while held
    FocusManager.ReleaseFocus(world);                                // not the holder
    Host.Step();
    Assert.Equal((0, FocusPriority.hud), (world.n, FocusManager.GetFocusPriority()));
    FocusManager.ReleaseFocus(hud);
    // A request made while the focus is locked is not kept, so after unlocking nobody holds the
    // focus.
    FocusManager.Lock(true);
    FocusManager.RequestFocus(world, FocusPriority.active);
    Host.Step();
    FocusManager.Lock(false);
    Host.Step();
    Assert.Equal((0, FocusPriority.none), (world.n, FocusManager.GetFocusPriority()));
    // The same request made after unlocking is granted on the next step.
    FocusManager.RequestFocus(world, FocusPriority.active);
    Host.Step();
    Assert.Equal((1, FocusPriority.active), (world.n, FocusManager.GetFocusPriority()));
  }
}
