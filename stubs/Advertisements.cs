// Stand-in for the video ads SDK (UnityEngine.Advertisements): always supported, initialised by
// Initialize, ready after that; Show plays nothing and reports the video as watched to the end.
using System;

namespace UnityEngine.Advertisements
{
  public enum ShowResult { Failed, Skipped, Finished }

  public class ShowOptions
  {
    public Action<ShowResult> resultCallback;
  }

  public static class Advertisement
  {
    public static bool isSupported { get { return true; } }
    public static bool isInitialized { get; private set; }

    public static void Initialize(string gameId, bool testMode)
    {
      isInitialized = true;
    }

    public static bool IsReady()
    {
      return isInitialized;
    }

    public static void Show(ShowOptions options)
    {
      Debug.Log("Advertisement: Show");
      if (options != null && options.resultCallback != null) options.resultCallback(ShowResult.Finished);
    }
  }
}
