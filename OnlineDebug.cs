/*
 * Mirrors log messages to Debug and, once Awake has run, batches them into two alternating buffers
 * that Update posts to a web endpoint about once per second, after a reset post for the project.
 */
using UnityEngine;

public class OnlineDebug : MonoBehaviour {

	public string url;
	public string project;

	static bool activated;

	public static string[] messages = new string[2];
	static int actBuffer;

	static float counter;

	static bool send;

	public static OnlineDebug instance;

	public OnlineDebug () {
		instance = this;
		messages[0] = "";
		messages[1] = "";
	}

	void Awake () {
		activated = true;

		if (instance == null) {
			instance = this;
		}

		WWWForm _form = new WWWForm();
		_form.AddField("project", instance.project);
		_form.AddField("action", "reset");
		WWW _www = new WWW(instance.url, _form);

		counter = 1;
	}

	void Update () {
		counter -= Time.deltaTime;
		if (activated && counter < 0) {
			// The first frame after the timer runs out only sets send; a later frame posts the
			// current buffer if it holds text, then switches writers to the other buffer and
			// clears the one just sent, e.g. sending buffer 0 sets actBuffer to 1 and empties
			// messages[0].
			if (send && !string.IsNullOrEmpty(messages[actBuffer])) {
				WWWForm _form = new WWWForm();
				_form.AddField("project", instance.project);
				_form.AddField("action", "message");
				_form.AddField("value", messages[actBuffer]);
				actBuffer = (actBuffer == 0) ? 1 : 0;
				WWW _www = new WWW(instance.url, _form);

				messages[(actBuffer == 0) ? 1 : 0] = "";
				counter = 1;
				send = false;
			} else {
				send = true;
			}
		}
	}

	public static void Log (string _msg) {
		if (activated) {
			messages[actBuffer] += _msg + "\n";
		}
		Debug.Log(_msg);
	}

	public static void LogWarning (string _msg) {
		if (activated) {
			messages[actBuffer] += _msg + "\n";
		}
		Debug.LogWarning(_msg);
	}

	public static void LogError (string _msg) {
		if (activated) {
			messages[actBuffer] += _msg + "\n";
		}
		Debug.LogError(_msg);
	}

}
