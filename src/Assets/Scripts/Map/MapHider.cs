/*
 * Fades a tinted map sprite by distance and turns it off once it is fully transparent. With
 * ManualSetAlpha off, a coroutine calls SetAlphaByShip every frame with the sprite's own position;
 * otherwise another script calls ManualUpdate with its own point. Alpha only ever goes down, so a
 * revealed area stays revealed.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(SpriteRenderer))]
public class MapHider : MonoBehaviour
{
    public SpriteRenderer SpriteRenderer { get; private set; }

    /// <summary>
    /// If true then SetAlpha must be know from othe scrut
    /// </summary>
    public bool ManualSetAlpha { get; set; }

    void Awake()
    {
        SpriteRenderer = GetComponent<SpriteRenderer>();

        SpriteRenderer.color = new Color(0.882f, 0.862f, 0.862f, 1);
    }

    void OnEnable()
    {
		// ManualSetAlpha is read only here, so it must be set before the object is enabled.
		if (!ManualSetAlpha) {
			StartCoroutine (AutoSetAlpha());
		}
    }

	public void ManualUpdate(Vector3 coordCheck) {
		// Points within 0.2 units give target 0 and points 0.6 or more away give 1; alpha moves
		// toward the target by at most 0.3 per call.
		float d =  1.5f-H_math.FindDistance3D(coordCheck, transform.position) * 2.5f;
		d = Mathf.Clamp01 (1f-d);
		float oldAlpha = SpriteRenderer.color.a;
		if (oldAlpha > d) {
			oldAlpha -= 0.3f;
			if (oldAlpha <= 0) {
				oldAlpha = 0;
				gameObject.SetActive (false);
			}
			if (oldAlpha <= d)
				oldAlpha = d;
			SpriteRenderer.color = new Color (0.882f, 0.862f, 0.862f, oldAlpha);
		}
	}

    IEnumerator AutoSetAlpha()
    {
        while(gameObject.activeSelf)
        {
            SetAlphaByShip(transform.position);
            yield return null;
        }
    }

    public void SetAlphaByShip(Vector3 originPosition)
    {
        if (NewGlobalMap.singletone)
        {
			float d =  0.8f-H_math.FindDistance3D(NewGlobalMap.singletone.ShipPoint.position, originPosition);
			d = Mathf.Clamp01 (1f-d*0.8f);
			if (SpriteRenderer.color.a > d) {
				SpriteRenderer.color = new Color (0.882f, 0.862f, 0.862f, d);
			}
			if (d == 0) {
				gameObject.SetActive (false);
			}
        }
    }
}
