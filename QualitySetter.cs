/*
 * Chooses a quality level from device memory and the longer screen side, and starts the small
 * activity spinner. It then polls until the "test" resource loads and opens scene index 1.
 */
using System.Collections;
using UnityEngine;

public class QualitySetter : MonoBehaviour
{
	public QualitySetter()
	{
	}
	
	void Awake()
	{
		Debug.Log("QualitySetter: Awake (V" + Application.version + ")");

		// Memory is in megabytes and screen size in pixels: 512 MB at 1280x720 passes the low test
		// but is under 800 MB, so it gets medium.
		if(SystemInfo.systemMemorySize < 400 || Mathf.Max(Screen.height, Screen.width) < 800)
		{
			SetQualityLevel("low");
		}
		else if(SystemInfo.systemMemorySize < 800 || Mathf.Max(Screen.height, Screen.width) < 1200)
		{
			SetQualityLevel("medium");
		}
		else
		{
			SetQualityLevel("high");
		}
		
		Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Small);
		Handheld.StartActivityIndicator();
		
		StartCoroutine(Load());
	}

	private void SetQualityLevel(string _level)
	{
		Debug.Log("QualitySetter: SetQualityLevel(" + _level + ")");
		string[] names = QualitySettings.names;
		for(int i=0; i<names.Length; i++)
		{
			// Needs a quality level with exactly this name; when none matches, the current level
			// is kept.
			if(_level.CompareTo(names[i]) == 0)
			{
				QualitySettings.SetQualityLevel(i);
				break;
			}
		}
	}
	
	private IEnumerator Load()
	{
		Debug.Log("QualitySetter:  Load()");
		
		bool testResourceLoaded = false;
		while(!testResourceLoaded)
		{
			if(Resources.Load("test") != null)
			{
				testResourceLoaded = true;
			}
			else
			{
				Debug.Log("QualitySetter: test not found yet");
			}
			// This half-second wait also runs once after the resource is found, before the scene
			// loads.
			yield return new WaitForSeconds(0.5f);
		}
		
		yield return new WaitForSeconds(0.0f);

		Debug.Log("QualitySetter: LoadLevel(1)");
		
		UnityEngine.SceneManagement.SceneManager.LoadScene(1);
	}

}
