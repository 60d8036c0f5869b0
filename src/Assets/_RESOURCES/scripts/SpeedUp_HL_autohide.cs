/*
 * Fades an Image in, then, when autohide is set, slowly out, deactivating its object once
 * transparent. SetEnable picks the mode and activates; OnEnable restarts from transparent.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpeedUp_HL_autohide : MonoBehaviour {
    public Image my;
    bool toEnable = true;
    bool autohide = true;

	void OnEnable () {
        toEnable = true;
        Color c = my.color;
        c.a = 0;
        my.color = c;
	}

    private void OnDisable()
    {
        // Restores autohide so the next plain activation hides again.
        autohide = true;
        gameObject.SetActive(false);
    }

    public void SetEnable(bool _autohide)
    {
        autohide = _autohide;
        gameObject.SetActive(true);
    }

	// Update is called once per frame
	void Update () {
        Color c = my.color;
        
        if (toEnable)
        {
            // Fading in takes about 1 / 0.85 ≈ 1.2 s; fading out takes 1 / 0.2 = 5 s.
            c.a += Time.deltaTime * 0.85f;
            if (c.a >= 1)
            {
                c.a = 1;
                toEnable = false;
            }
        }else if (autohide)
        {
            c.a -= Time.deltaTime * 0.2f;
            if (c.a <= 0)
            {
                c.a = 0;
                gameObject.SetActive(false);
            }
        }

        my.color = c;
	}
}
