// Stand-in for the cross-promotion overlay library (namespace CrossPromo): Init keeps the options;
// SetState(full) asks the game for focus through requestFocusCallback (the overlay "shows" when the
// game calls back), SetState(standard) gives it back through releaseFocusCallback. While full, its page
// covers the screen with a close button that sets it back to standard.
namespace CrossPromo
{
  public enum PlatformID { google }
  public enum State { standard, full }

  public delegate void StandardDelegate();
  public delegate void RequestFocusDelegate(StandardDelegate _callback);

  public class Options
  {
    public PlatformID platform;
    public string id;
    public bool parentalMode;
    public string textStartButton, textTitleBanner, textParentPopup, textParentButton;
    public UnityEngine.Font fontStartButton, fontStartButtonCounter, fontParentPopup, fontParentButton, fontTitleBanner, fontParentCounter;
    public bool fadeMode;
    public float refreshInterval;
    public string language;
    public bool setCanvasOrder;
    public int canvasOrderFull, canvasOrderStandard;
    public RequestFocusDelegate requestFocusCallback;
    public StandardDelegate releaseFocusCallback;
    public string urlFacebookBrowser, urlFacebookApp;
    public string pathSaveFile;
  }

  public static class CrossPromo
  {
    private static Options options;
    private static State state = State.standard;

    public static void Init(Options _options)
    {
      options = _options;
      state = State.standard;
      new UnityEngine.GameObject("CrossPromo").AddComponent<Overlay>();
      UnityEngine.Debug.Log("CrossPromo: Init " + options.id + " " + options.language);
    }

    public static void SetState(State _state)
    {
      if (options == null)
      {
        UnityEngine.Debug.Log("CrossPromo: not initialised");
        return;
      }
      state = _state;
      if (state == State.full) options.requestFocusCallback(OnFocus);
      else options.releaseFocusCallback();
    }

    private static void OnFocus()
    {
      UnityEngine.Debug.Log("CrossPromo: full");
    }

    /// <summary>The overlay's full-screen page.</summary>
    private class Overlay : UnityEngine.MonoBehaviour
    {
      void OnGUI()
      {
        if (state != State.full) return;
        UnityEngine.GUI.Box(new UnityEngine.Rect(0, 0, UnityEngine.Screen.width, UnityEngine.Screen.height), options.textTitleBanner);
        if (UnityEngine.GUI.Button(new UnityEngine.Rect(UnityEngine.Screen.width - 190, 10, 180, 60), "Close")) SetState(State.standard);
      }
    }
  }
}
