/*
 * Builds the game's scenes in code by registering one builder callback per scene index with Host;
 * nothing is created until Host builds that scene. Small static helpers wrap the repeated steps of
 * naming, parenting, positioning and setting up colliders, GUI styles, particle systems and
 * animator states. BuildZoo creates the managers under a "Managers" root, then the camera, game,
 * park, progress and tutorial objects. It then assigns save ids and lays out houses and
 * decorations under a separate "Zoo" root. The static fields withTutorial and debugUrl are read
 * only while BuildZoo runs, so they must be set before the zoo scene is built.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The engine's scenes, built in code as the engine would load them from its scene files: scene 0 is the loader,
/// scene 1 the zoo with every manager and its inspector values, the houses and boxes, and the prefabs. No game
/// logic lives here. The tests build their scenes with this too.
/// </summary>
public static partial class ZooScene
{
  /// <summary>false leaves the tutorial without steps (tests that play a day without it).</summary>
  public static bool withTutorial = true;
  /// <summary>Where OnlineDebug posts its log: a setting that points at this machine.</summary>
  public static string debugUrl = System.Environment.GetEnvironmentVariable("ZOO_DEBUG_URL") ?? "http://127.0.0.1:8765/debug";

  /// <summary>
  /// Only records the two builders; it must run before Host loads scene 0 or 1, or that scene has
  /// nothing to build.
  /// </summary>
  public static void Register()
  {
    Host.RegisterScene(0, BuildLoader);
    Host.RegisterScene(1, BuildZoo);
  }

  static void BuildLoader()
  {
    // The loader scene is a single root object carrying QualitySetter.
    new GameObject("Loader").AddComponent<QualitySetter>();
  }

  //---helpers---------------------------------------------------------------
  static GameObject Obj(string name, Transform parent, float x = 0, float y = 0, float z = 0)
  {
    GameObject go = new GameObject(name);
    // Passing false keeps the local values as given, so the position set next is relative to the
    // parent; with no parent the object stays at the scene root and its local position is its
    // world position.
    if (parent != null) { go.transform.SetParent(parent, false); }
    go.transform.localPosition = new Vector3(x, y, z);
    return go;
  }

  static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }

  static BoxCollider Collider(GameObject go, float sx, float sy, float sz, string layer = null)
  {
    BoxCollider c = go.AddComponent<BoxCollider>();
    c.size = new Vector3(sx, sy, sz);
    // Raises the center by half the height so the box stands on the object's origin: sy 3 gives
    // center y 1.5, so the box spans y 0 to 3.
    c.center = new Vector3(0, sy * 0.5f, 0);
    // A null layer leaves the object's layer as it was.
    if (layer != null) { go.layer = LayerMask.NameToLayer(layer); }
    return c;
  }

  static Texture2D Tex(string name, int w = 64, int h = 64) { Texture2D t = new Texture2D(w, h); t.name = name; return t; }

  static GUIStyle Style(string bg, float w, float h, int left = 0, int top = 0, int right = 0, int bottom = 0)
  {
    GUIStyle s = new GUIStyle();
    s.name = bg;
    // The background texture takes the style's size, truncated to int (80.5 becomes 80); a null
    // name gives no background, which suits text-only styles such as the flying-money font and
    // shadow.
    s.normal.background = bg == null ? null : Tex(bg, (int)w, (int)h);
    s.fixedWidth = w;
    s.fixedHeight = h;
    // RectOffset takes left, right, top, bottom while this method takes left, top, right, bottom,
    // hence the swapped order; Style("coin", 40, 40, 90) ends with a left margin of 90 and the
    // rest 0.
    s.margin = new RectOffset(left, right, top, bottom);
    return s;
  }

  static ParticleSystem Particles(GameObject go, bool loop)
  {
    ParticleSystem p = go.AddComponent<ParticleSystem>();
    p.loop = loop;
    // Systems start stopped; callers that need them running at once set playOnAwake back to true
    // afterwards, as the snow globe and particle effects do.
    p.playOnAwake = false;
    return p;
  }

  static ParticleSystem ChildParticles(string name, Transform parent, bool loop) { return Particles(Obj(name, parent), loop); }

  static AnimatorControllerState State(AnimatorController ctl, string trigger, float length, params string[] events)
  {
    // The trigger string doubles as the state name; each event name becomes one AnimationEvent
    // holding only its function name, kept in argument order, and states are appended to the
    // controller in call order.
    AnimatorControllerState s = new AnimatorControllerState { name = trigger, trigger = trigger, length = length };
    foreach (string e in events) { s.events.Add(new AnimationEvent { functionName = e }); }
    ctl.states.Add(s);
    return s;
  }

  static CameraTarget CamTarget(string name, Transform parent, float x, float y, float z)
  {
    return Add<CameraTarget>(Obj(name, parent, x, y, z));
  }

  static AudioClip Clip(string name) { return new AudioClip(name); }

  //---the zoo---------------------------------------------------------------
  static void BuildZoo()
  {
    GameObject root = Obj("Managers", null);
    Add<FocusManager>(Obj("FocusManager", root.transform));
    Add<GuiScaling>(Obj("GuiScaling", root.transform));
    Add<LocaManager>(Obj("LocaManager", root.transform));
    FontManager fonts = Add<FontManager>(Obj("FontManager", root.transform));
    fonts.fontsets = new FontSet[] { new FontSet { id = "std", fontStd = new Font("Std"), fontBold = new Font("Bold"), fontCounter = new Font("Counter") } };
    SeasonManager season = Add<SeasonManager>(Obj("SeasonManager", root.transform));
    season.season = Season.christmas;
    season.seasonYear = 2026;
    season.overrideDate = new GameTime { year = 2026, month = 12, day = 24 };
    season.useOverrideDate = true;
    Add<Savegame>(Obj("Savegame", root.transform)).savegameKey = "zoo-savegame";

    FlurryHandler flurry = Add<FlurryHandler>(Obj("FlurryHandler", root.transform));
    flurry.apiKeyAndroidGoogleFree = "ZOO-FREE-KEY";
    Store.IngameStore store = Add<Store.IngameStore>(Obj("IngameStore", root.transform));
    store.products = new Store.StoreProduct[] {
      new Store.StoreProduct { id = "animal_hippo", coins = 300, title = "Hippos" } };
    Add<Store.IngameStoreUI>(Obj("IngameStoreUI", root.transform));
    SpecialIapHandler iap = Add<SpecialIapHandler>(Obj("SpecialIapHandler", root.transform));
    iap.idFullVersion = "full_version";
    iap.idNoAds = "no_ads";
    // Unlike the other managers, OnlineTester sits at the scene root rather than under "Managers".
    Add<OnlineTester>(Obj("OnlineTester", null));
    OnlineDebug online = Add<OnlineDebug>(Obj("OnlineDebug", root.transform));
    // debugUrl is copied here, so changing it after BuildZoo has run does not reach this
    // OnlineDebug.
    online.url = debugUrl;
    online.project = "zoo";
    Add<AdmobWrapper>(Obj("AdmobWrapper", root.transform)).keyGoogle = "ca-app-pub-zoo/interstitial";
    Add<RewardedVideoPlayer>(Obj("RewardedVideoPlayer", root.transform)).id_android = "zoo-video";
    CrossPromoWrapper crossPromo = Add<CrossPromoWrapper>(Obj("CrossPromoWrapper", root.transform));
    // Both configs target the same platform and differ in the full flag; only the second sets
    // parental.
    crossPromo.configs = new CrossPromoWrapper.PlatformConfig[] {
      new CrossPromoWrapper.PlatformConfig { platform = CrossPromo.PlatformID.google, full = true, id = "zoo-full" },
      new CrossPromoWrapper.PlatformConfig { platform = CrossPromo.PlatformID.google, full = false, id = "zoo-free", parental = true } };
    crossPromo.urlFacebookBrowser = "https://example.org/zoo";
    crossPromo.urlFacebookApp = "fb://zoo";

    // The camera starts at height 40, the same point as its CamStart target created below.
    GameObject camObj = Obj("Camera_Sleep", null, 0, 40, 0);
    Camera cam = Add<Camera>(camObj);
    CamControl camControl = Add<CamControl>(camObj);
    Add<HeadTracker>(camObj);
    Add<TapRecognizer>(camObj);
    Add<DragRecognizer>(camObj);
    camControl.cam = cam;
    camControl.startTarget = CamTarget("CamStart", null, 0, 40, 0);
    // Rect(-10, -8, 20, 16) covers x from -10 to 10 and y from -8 to 8.
    camControl.scrollBounds = new Rect(-10, -8, 20, 16);
    Add<Projector>(Obj("projector", null, 0, 20, 0));

    FlyingMoney money = Add<FlyingMoney>(Obj("FlyingMoney", root.transform));
    money.posStart = new Vector2(880, 60);
    // Start and end share x 880, so the money moves straight along y, from 60 to 0.
    money.posEnd = new Vector2(880, 0);
    money.size = new Vector2(140, 50);
    money.styleFont = Style(null, 80, 40);
    // The shadow style differs from the font style only by its 2-pixel left and top margins.
    money.styleShadow = Style(null, 80, 40, 2, 2);
    money.styleCoin = Style("coin", 40, 40, 90);

    Game game = Add<Game>(Obj("Game", root.transform));
    Add<AudioSource>(game.gameObject);
    game.sounds = new AudioClip[] { Clip("btnStd"), Clip("btnTab"), Clip("btnClipboard"), Clip("collectAchievement") };
    game.particleEffects = new GameObject[] { ParticleEffect("Hearts"), ParticleEffect("Stars") };
    game.flyingMoney = money;
    game.crossPromo = crossPromo;

    GameObject zoo = Obj("Zoo", null);
    // The animal data is built first because BuildDecoShop and every BuildHouse call below receive
    // it.
    AnimalData data = BuildAnimalData(root.transform);
    ParkManager park = Add<ParkManager>(Obj("ParkManager", root.transform));
    Add<AudioSource>(park.gameObject);
    park.xpPerDay = 5;
    park.moneyPerDay = 10;
    park.soundZoo = Clip("zoo");
    park.soundTransporter = Clip("transporter");
    park.prefabTransporter = BuildTransporter();

    Inventory inventory = BuildInventory(root.transform);
    DayManager day = Add<DayManager>(Obj("DayManager", root.transform));
    day.animalDelayMin = 20;
    day.animalDelayMax = 40;
    Progress progress = Add<Progress>(Obj("Progress", root.transform));
    Add<AudioSource>(progress.gameObject);
    progress.styleStar = Style("star", 120, 60);
    progress.soundXP = Clip("xp");
    progress.wayFlyingXP = -80;
    ActionCounter counter = BuildActionCounter(root.transform);
    TutorialTargetMarker marker = Add<TutorialTargetMarker>(Obj("TutorialTargetMarker", null));
    Particles(marker.gameObject, true);
    marker.texMarker = Tex("marker", 128, 128);
    marker.markerSpeed = 1f;
    marker.particlesSpeed = 10f;
    Tutorial tutorial = Add<Tutorial>(Obj("Tutorial", root.transform));
    Add<AudioSource>(tutorial.gameObject);
    tutorial.targetMarker = marker;
    // With withTutorial false the tutorial gets an empty step array, not null.
    tutorial.states = withTutorial ? TutorialSteps() : new TutState[0];
    BuildBoxInteraction(root.transform);
    BuildHUD(root.transform);
    BuildDecoShop(root.transform, data);
    BuildOptionsMenu(root.transform);

    // save ids
    park.saveId = 1;
    // The six save ids run from 1 to 6 and are all distinct.
    inventory.saveId = 2;
    day.saveId = 3;
    counter.saveId = 4;
    progress.saveId = 5;
    tutorial.saveId = 6;

    // The three houses go under the Zoo root at x -7, 4 and 11.
    park.houses = new AnimalHouse[] {
      BuildHouse(zoo.transform, AnimalType.elephant, -7, 2, data),
      BuildHouse(zoo.transform, AnimalType.zebra, 4, 1, data),
      BuildHouse(zoo.transform, AnimalType.hippo, 11, 1, data) };

    // decorations of the park: one for the standard season and one for the holiday
    Add<DecoObject>(Sign("ParkTree", zoo.transform, -4)).season = Season.standard;
    // The two trees differ only in the season set on their DecoObject.
    Add<DecoObject>(Sign("XmasTree", zoo.transform, 4)).season = Season.christmas;
    SimpleRotationAnimator mill = Add<SimpleRotationAnimator>(Obj("Windmill", zoo.transform, 20, 0, -12));
    // The wings are a child 3 units up, and the animator is given a rotation of 45 degrees about
    // z.
    mill.AnimObject = Obj("Wings", mill.transform, 0, 3, 0);
    mill.Rotation = new Vector3(0, 0, 45);
    ShadowMover shadow = Add<ShadowMover>(Obj("Shadow", zoo.transform));
    shadow.transformDog = Obj("Dog", zoo.transform, -20, 0, -12).transform;
    // DogBack is a child of Dog, one unit further back in z, so it moves with the dog.
    shadow.transformDogBack = Obj("DogBack", shadow.transformDog, 0, 0, -1).transform;

    Snowglobe globe = Add<Snowglobe>(Obj("Snowglobe", null, 0, 25, 0));
    Particles(globe.gameObject, true).playOnAwake = true;    // a scene's particle system plays on awake
    globe.minShakeDiff = 3f;
    globe.maxShakeDiff = 30f;
    globe.minEmissionRate = 5f;
    globe.maxEmissionRate = 50f;

    ConditionalActive whenOnline = Add<ConditionalActive>(Obj("OnlineOnly", root.transform));
    whenOnline.type = ConditionalActiveType.online;
    // Each ConditionalActive is given its sign by reference; NewsSign stands at x -14 and
    // OfflineSign at x -10.
    whenOnline.objects = new GameObject[] { Sign("NewsSign", zoo.transform, -14) };
    ConditionalActive whenOffline = Add<ConditionalActive>(Obj("OfflineOnly", root.transform));
    whenOffline.type = ConditionalActiveType.offline;
    whenOffline.objects = new GameObject[] { Sign("OfflineSign", zoo.transform, -10) };

    UnityEngine.UI.Text title = Add<UnityEngine.UI.Text>(Obj("TitleText", root.transform));
    LocaText locaText = Add<LocaText>(title.gameObject);
    locaText.id = "NEWS_HEADER";
    locaText.fontType = FontType.bold;

  }

  static GameObject Sign(string name, Transform parent, float x)
  {
    // Every sign stands on the ground at z -10, with only x varying, and gets a 2 by 3 by 0.5
    // collider rising from its base.
    GameObject sign = Obj(name, parent, x, 0, -10);
    Collider(sign, 2, 3, 0.5f);
    return sign;
  }

  static GameObject ParticleEffect(string name)
  {
    // Effects are prefabs rather than scene objects: their particles do not loop, play as soon as
    // an instance is created, and each instance carries ParticleInstanceAutoDestroy.
    GameObject fx = Host.CreatePrefab(name);
    Particles(fx, false).playOnAwake = true;
    Add<ParticleInstanceAutoDestroy>(fx);
    return fx;
  }
}
