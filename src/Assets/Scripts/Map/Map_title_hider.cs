/*
 * Fades the map title background by 0.18 and its text by 0.2 alpha per second, and deactivates
 * this object once the background is transparent.
 */
using UnityEngine;
using UnityEngine.UI;

public class Map_title_hider : MonoBehaviour {
	void Update () {
		Color col = (NEW_UI_aditional.singletne.Map_title_bg).color;
		col.a -= 0.18f * Time.deltaTime;
		(NEW_UI_aditional.singletne.Map_title_bg).color = col;
		if (col.a <= 0)
			gameObject.SetActive (false);

		col = (NEW_UI_aditional.singletne.Map_title_text).color;
		col.a -=  0.2f * Time.deltaTime;
		(NEW_UI_aditional.singletne.Map_title_text).color = col;
	}
}
