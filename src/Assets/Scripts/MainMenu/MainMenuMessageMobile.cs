/*
 * Shows localized hint messages on a UI Text with a typewriter effect: a coroutine cycles through
 * the queued numbers, reveals each message one character every 0.02 real seconds, pauses 2
 * seconds, and stops once the main menu object is inactive. Start destroys its own game object at
 * once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
public class MainMenuMessageMobile : MonoBehaviour {
	[SerializeField] Text text;
	List<int> queue = new List<int>();
	const int kHintSize = 30;

	void Start () {
		bool con = UnityRemoteSettings.enableMainMenuMessages;
		Destroy (gameObject);
		Log.OutDebug ("MainMenuMessageMobile OnStart exit...");
	}

	void OnDisable () {
		StopAllCoroutines();
		Log.OutDebug ("MainMenuMessageMobile OnDisable...");
	}
	
	IEnumerator MyUpdate () {
		yield return null;

		string current = "";
		bool isEnd = false;
		int idx = -1;
		while (!isEnd) {
			idx++;
			if (idx >= queue.Count) {
				idx = 0;
			}
			// The key is "lhs" plus the queued number, e.g. 7 gives "lhs7"; idx wraps back to 0
			// after the last entry.
			current = H_Localization.GetTextLang("lhs"+queue[idx].ToString(), "");
			for (int i = 1, size = current.Length; i <= size; i++) {
				text.text = current.Substring(0, i);
				yield return new WaitForSecondsRealtime(0.02f);
			}
			yield return new WaitForSecondsRealtime(2f);
			if (!H_Menu.singletone.gameObject.activeSelf) {
				isEnd = true;
				Destroy (gameObject);
				Log.OutDebug ("MainMenuMessageMobile exit...");
			}
		}
	}
}
