using System.IO;
using UnityEngine;

public class InternalPath : MonoBehaviour {

    static string path;
    const string dirName = "savegame/";
    static bool initialized;

    /// <summary>
    /// Builds and caches an Android-only save directory on first call: the activity's internal
    /// files directory with savegame/ appended, created if absent.
    /// </summary>
    public static void Init() {
        if (initialized) {
            return;
        }

		using(AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
			using(AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
				path = jo.Call<AndroidJavaObject>("getFilesDir").Call<string>("getCanonicalPath");
			}
		}
        // Adds a separator only when it is missing, e.g. /data/files becomes
        // /data/files/savegame/.
        if (path[path.Length-1]!='/' && path[path.Length-1]!='\\') {
            path += '/';
        }
        path += dirName;
        if (!Directory.Exists(path)) {
            Directory.CreateDirectory(path);
        }
        initialized = true;
    }

    public static string GetPath() {
        Init();
        return path;
    }

    /// <summary>
    /// The filename is appended as-is, so it should be relative, with no leading separator.
    /// </summary>
    public static string GetPath(string _filename) {
        Init();
        return path+_filename;
    }
}
