/*
 * Fades a highlight sprite from transparent to opaque at 0.85 alpha per second after each enable.
 * Then, if autohide is set, it fades the sprite out at 0.2 per second and deactivates it.
 * SetEnable picks the mode before activating, and OnDisable resets autohide to true.
 */
using UnityEngine;

public class Map_HL_autohide : MonoBehaviour {
	public SpriteRenderer my;
	bool toEnable = true;
	bool autohide = true;

	void OnEnable()
	{
		toEnable = true;
		Color col = my.color;
		col.a = 0;
		my.color = col;
	}

	void OnDisable()
	{
		autohide = true;
		gameObject.SetActive (false);
	}

	public void SetEnable(bool _autohide){

		autohide = _autohide;
		
		gameObject.SetActive (true);

	}

	void Update () {
		Color col = my.color;
		if (toEnable) {
			col.a += Time.deltaTime * 0.85f;
			if (col.a >= 1)	{
				col.a = 1;
				toEnable = false;
			}
		}
		else if (autohide)
		{
			col.a -= Time.deltaTime * 0.2f;
			if (col.a <= 0)	{
				col.a = 0;
				gameObject.SetActive (false);
			}
		}
		my.color = col;
	}
}
