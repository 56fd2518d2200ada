using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class ScreenTests
{
  static void Online(bool on)
  {
    Application.internetReachability = on ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
    Host.Run(0.5f);
  }

  [Fact]
  public void OnlineStateReachesCallbacksAndSigns_OnlineDebugPostsItsLog()
  {
    Zoo.NewDevice();
    // Port 0 lets the system pick a free port; it is released so HttpListener can bind it.
    TcpListener free = new TcpListener(IPAddress.Loopback, 0);
    free.Start();
    int port = ((IPEndPoint)free.LocalEndpoint).Port;
    free.Stop();
    HttpListener http = new HttpListener();
    http.Prefixes.Add("http://127.0.0.1:" + port + "/");
    http.Start();
    BlockingCollection<string> posts = new BlockingCollection<string>();
    // Collects each request's path and body. http.Stop makes GetContext throw, which ends the
    // loop.
    Task.Run(() =>
    {
      try
      {
        while (true)
        {
          HttpListenerContext c = http.GetContext();
          posts.Add(c.Request.Url.AbsolutePath + " " + new StreamReader(c.Request.InputStream).ReadToEnd());
          c.Response.Close();
        }
      }
      catch (System.Exception) { }
    });
    string url = ZooScene.debugUrl;
    ZooScene.debugUrl = "http://127.0.0.1:" + port + "/debug";
    List<bool> heard = new List<bool>();
    try { Host.LoadScene(1); OnlineTester.AddCallback(heard.Add); Host.Run(0.5f); }    // registered before the tester's Start
    finally { ZooScene.debugUrl = url; }
    Assert.True(posts.TryTake(out string post, 5000));
    // Loading the scene posts a reset first.
    Assert.Equal("/debug project=zoo&action=reset", post);
    OnlineDebug.Log("hello zoo");
    Host.Run(2f);
    Assert.True(posts.TryTake(out post, 5000));
    // The text is URL-encoded, with a space as %20, and ends with a newline, %0A.
    Assert.Equal("/debug project=zoo&action=message&value=hello%20zoo%0A", post);
    http.Stop();
    // No one listens now; the run must carry on without a post.
    OnlineDebug.LogWarning("nobody listens");
    Host.Run(2f);

    GameObject news = GameObject.Find("NewsSign"), offline = null;
    // The offline sign is the first object of the ConditionalActive of type offline.
    foreach (ConditionalActive c in Object.FindObjectsOfType<ConditionalActive>())
      if (c.type == ConditionalActiveType.offline) offline = c.objects[0];
    Assert.True(news.activeSelf);
    Assert.False(offline.activeSelf);
    Zoo.Log();
    Online(false);
    Assert.Contains("OnlineTester: now offline", Zoo.Log());
    // One entry per switch, and none before the first switch.
    Assert.Equal(new[] { false }, heard);
    Assert.False(OnlineTester.online);
    Assert.False(news.activeSelf);
    string dump = Host.Dump();
    Assert.Contains("Collider OfflineSign", dump);
    Assert.DoesNotContain("NewsSign", dump);
    Online(true);
    Assert.Contains("OnlineTester: now online", Zoo.Log());
    Assert.Equal(new[] { false, true }, heard);
    Assert.True(news.activeSelf);
    Assert.False(offline.activeSelf);
    Assert.Contains("Collider NewsSign", Host.Dump());
  }

  /// <summary>
  /// A disabled emission counts as 0, whatever its rate.
  /// </summary>
  static float Rate(ParticleSystem p) { return p.emission.enabled ? p.emission.rateOverTime : 0; }

  [Fact]
  public void SnowGlobe_StartSnowFades_ShakingMakesSnow()
  {
    Zoo.NewDevice();
    Zoo.Start();
    ParticleSystem snow = Object.FindObjectOfType<Snowglobe>().GetComponent<ParticleSystem>();
    Assert.Contains("Flurry: logEvent SnowGlobe", Zoo.Log());
    // The rate starts at 20, is near 10 after 9.5 s and reaches 0 after 15 s.
    Assert.Equal(20f, Rate(snow));
    Host.Run(3f);
    Assert.True(snow.isPlaying && snow.particleCount > 0);
    Host.Run(6.5f);
    Assert.InRange(Rate(snow), 9f, 11f);
    Host.Run(5.5f);
    Assert.Equal(0f, Rate(snow));
    Assert.DoesNotContain("SnowGlobe", Zoo.Log());
    // x flips between -0.5 and 0.5 each frame, giving nine changes of 1.0 after the first step.
    for (int i = 0; i < 10; i++) { Input.acceleration = new Vector3(i % 2 - 0.5f, 0, 0); Host.Step(); }
    // The event is logged once for the whole shake.
    Assert.Equal("Flurry: logEvent SnowGlobe\n", Zoo.Log().Replace("\r", ""));
    // 5 at the shake minimum plus 1.5 for each of the nine later steps gives 18.5.
    Assert.Equal(5f + 9 * 1.5f, Rate(snow), 3);
    Host.Run(1f);
    // Without shaking the rate falls to 0 within 1.5 s.
    Assert.InRange(Rate(snow), 1f, 3f);
    Host.Run(0.5f);
    Assert.Equal(0f, Rate(snow));
  }

  [Fact]
  public void OptionsMenu_StartButtonSlidesWithTheState_TapShowsPolicy()
  {
    Zoo.NewDevice();
    Zoo.Start();
    GameObject button = Object.FindObjectOfType<OptionsMenuUI>().objStartButton;
    Host.Step();
    Assert.True(button.activeSelf);
    // y 2 is the button's resting height.
    Assert.Equal(2f, button.transform.position.y, 3);
    // A tap just above its position opens the privacy page.
    Zoo.Tap(button.transform.position + Vector3.up);
    Assert.Contains("OpenURL: https://example.org/zoo/privacy", Zoo.Log());

    // Opening a box slides the button down and hides it within 0.6 s.
    Zoo.Tap(ParkManager.instance.houses[1].boxes[0].transform.position);
    Host.Run(0.2f);
    Assert.True(button.activeSelf);
    Assert.InRange(button.transform.position.y, -150f, -50f);
    Host.Run(0.4f);
    Assert.False(button.activeSelf);
    // The GUI tap at (100, 130) brings it back, sliding up to 2 again.
    Zoo.TapGui(100, 130);
    Host.Run(0.1f);
    Assert.True(button.activeSelf);
    Assert.InRange(button.transform.position.y, -190f, -100f);
    Host.Run(0.5f);
    Assert.Equal(2f, button.transform.position.y, 3);
    Assert.DoesNotContain("OpenURL", Zoo.Log());
  }

  [Fact]
  public void ScreenHelpers_AsTheyRunInTheScene()
  {
    Zoo.NewDevice();
    Zoo.Start();
    // 1024×768 gives factor 1, so the scaled rect is the screen.
    Assert.Equal(1f, GuiScaling.factor);
    Assert.Equal(new Rect(0, 0, 1024, 768), GuiScaling.scaledScreenRect);
    // This depends on ZOO_DATA being set.
    string files = Path.Combine(System.Environment.GetEnvironmentVariable("ZOO_DATA"), "files");
    Assert.Equal(files + "/savegame/", InternalPath.GetPath());
    Assert.True(Directory.Exists(files + "/savegame"));

    Transform wings = GameObject.Find("Wings").transform, dog = GameObject.Find("Dog").transform;
    float turn = wings.eulerAngles.z;
    dog.position = new Vector3(3, 0, 5);
    dog.eulerAngles = new Vector3(0, 90, 0);
    Host.Run(1f);
    // After one second the wings stand 45° further round, modulo 360.
    Assert.Equal((turn + 45f) % 360f, wings.eulerAngles.z, 1);
    Transform shadow = GameObject.Find("Shadow").transform;
    Assert.Equal(GameObject.Find("DogBack").transform.position, shadow.position);
    Assert.Equal(90f, shadow.eulerAngles.y, 1);
    Assert.Equal(1 << 10, Object.FindObjectOfType<Projector>().ignoreLayers);

    Game.AddCoins(25);
    Host.Step();
    Assert.Contains("Label (880, 58, 80, 40) \"+25\"", Host.Dump());
    Host.Run(0.5f);
    Assert.Contains("\"+25\"", Host.Dump());    // a second's flight, though OnGUI runs twice a frame
    Host.Run(0.5f);
    Assert.DoesNotContain("\"+25\"", Host.Dump());

    AnimalBox box = ParkManager.instance.houses[1].boxes[0];
    Zoo.Tap(box.transform.position);
    Host.Run(4f);
    Zoo.Tap(box.animal.transform.position + Vector3.up);
    // A star label with "1" shows at x 452, y in the 200s, for about a second.
    Assert.Matches("Label \\(452, 2\\d\\d, 120, 60\\) \"1\" bg\\[star\\]", Host.Dump());
    Host.Run(1.1f);
    Assert.DoesNotContain("bg[star]", Host.Dump());
    Assert.NotNull(GameObject.Find("Hearts(Clone)"));
    Host.Run(2f);
    // The hearts clone is gone within 2 s more.
    Assert.Null(GameObject.Find("Hearts(Clone)"));

    WaterHose hose = box.waterHose;
    Assert.False(hose.gameObject.activeSelf);
    hose.Show(true, true);
    Host.Run(0.5f);
    Assert.InRange(hose.transform.position.z, -4f, -0.5f);
    Host.Run(0.6f);
    // After 1.1 s the hose rests at (4, 3, 0.5) with water on.
    Assert.Equal(new Vector3(4, 3, 0.5f), hose.transform.position);
    Assert.True(hose.particles.emission.enabled);
    hose.Show(false, false);
    Host.Run(0.5f);
    // Hiding takes over half a second: the hose is still active at 0.5 s and inactive at 1.1 s.
    Assert.True(hose.gameObject.activeSelf);
    Host.Run(0.6f);
    Assert.False(hose.gameObject.activeSelf);

    LitterPile pile = box.litterPiles[0];
    pile.FadeOut();
    Host.Run(0.25f);
    // Halfway through the fade the scale is near half and the collider is already off.
    Assert.InRange(pile.transform.localScale.x, 0.3f, 0.7f);
    Assert.False(pile.GetComponent<BoxCollider>().enabled);
    Host.Run(0.3f);
    Assert.False(pile.GetComponent<Renderer>().enabled);
    // After the fade the renderer is off and the scale is back to one, so Restore shows the pile
    // at full size.
    Assert.Equal(Vector3.one, pile.transform.localScale);
    pile.Restore(true);    // the faded pile shown again stays, at full size
    Host.Run(0.6f);
    Assert.True(pile.GetComponent<Renderer>().enabled);
    Assert.Equal(Vector3.one, pile.transform.localScale);

    Zoo.TapGui(100, 130);
    // Waits up to 60 s for the new animal to be ready before the next tap.
    for (int i = 0; i < 60 && !(ParkManager.newAnimal?.ready ?? false); i++) Host.Run(1f);
    Zoo.TapGui(100, 270);
    AudioSource truck = ParkManager.transporter.GetComponent<AudioSource>();
    Host.Run(3f);
    Assert.Equal("doors", truck.lastOneShot.name);
  }

  [Fact]
  public void GuiScalingFactor_LandscapeAndPortrait_CreateRectScaledDefaults()
  {
    // factor = min(long side / 1024, short side / 768). For example, 1280×800 gives min(1.25,
    // 1.04) = 800/768, and 1024×1000 gives 1.
    foreach ((int w, int h, float f) in new[] { (1024, 768, 1f), (1280, 800, 800 / 768f), (800, 1280, 800 / 768f), (1024, 1000, 1f), (2048, 1536, 2f) })
    {
      Zoo.NewDevice();
      Screen.width = w;
      Screen.height = h;
      new GameObject("Scaling").AddComponent<GuiScaling>();
      // The scaled rect is always landscape: long side by short side, divided by the factor.
      float sw = Mathf.Max(w, h) / f, sh = Mathf.Min(w, h) / f;
      Assert.Equal(f, GuiScaling.factor);
      Assert.Equal(new Rect(0, 0, sw, sh), GuiScaling.scaledScreenRect);
      Assert.Equal(new Rect(0, 0, sw, sh), GuiScaling.CreateRectScaled(0, 0, 0, 0));
      // An x of -1 centres the rect at (sw − 200) / 2.
      Assert.Equal(new Rect((sw - 200) * 0.5f, (sh - 100) * 0.5f, 200, 100), GuiScaling.CreateRectScaled(-1, 0, 200, 100));
      // A negative width stretches to the full scaled width.
      Assert.Equal(new Rect(10, 20, sw, 100), GuiScaling.CreateRectScaled(10, 20, -5, 100));
    }
  }

  [Fact]
  public void SnowGlobeRate_NoneBelowTheShakeMinimum_BoundedByMinAndMaxRates()
  {
    Zoo.NewDevice();
    Zoo.Start();
    ParticleSystem snow = Object.FindObjectOfType<Snowglobe>().GetComponent<ParticleSystem>();
    Host.Run(15f);
    // 0.09 is below the shake minimum, so there is no snow; 0.2 gives the minimum rate, 5.
    Input.acceleration = new Vector3(0, 0.09f, 0);
    Host.Step();
    Assert.Equal(0f, Rate(snow));
    Input.acceleration = new Vector3(0, 0.2f, 0);
    Host.Step();
    Assert.Equal(5f, Rate(snow));
    // Holding Space for 2 s drives the rate to its cap of 50.
    Input.SetKey(KeyCode.Space, true);
    Host.Run(2f);
    Assert.Equal(50f, Rate(snow));
  }
}
