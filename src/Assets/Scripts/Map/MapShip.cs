/*
 * Shows another ship on the map, tinted blue when Fraction is below 100 and orange-red otherwise;
 * the colour is re-applied only when Fraction changes. While OSM_SyncTime is 0 or more, it blends
 * position and rotation from the previous state to the target state. It destroys itself once
 * OSM_SyncTime falls to -2.8 or lower, and destruction calls Ship.RecalcMapShipList.
 */
using UnityEngine;

public class MapShip : MonoBehaviour
{
    public int UniquieID;

    public int WasFraction;
    public int Fraction;
    public bool OwnerOnMap;
    public TextMesh PlayerName;
    public Vector3 OSM_PrevMustBeHere;
    public float OSM_PrevMustBeRotation;
    public Vector3 OSM_MustBeHere;
    public float OSM_MustBeRotation;
    public float OSM_SyncTime;
    // Use this for initialization
    void Start()
    {

    }

    void OnDestroy()
    {
        Ship.RecalcMapShipList();
    }

    // Update is called once per frame
    void Update()
    {
        if (WasFraction != Fraction)
        {
            WasFraction = Fraction;
            if (Fraction < 100)
            {
                gameObject.GetComponent<SpriteRenderer>().color = new Color32(0, 86, 255, 255);
            }
            else
            {
                gameObject.GetComponent<SpriteRenderer>().color = new Color32(255, 58, 0, 255);
            }
        }
        if (OSM_SyncTime >= 0)
        {
            if (OSM_PrevMustBeRotation != OSM_MustBeRotation)
            {
                // The blend factor is 1 - 2 × OSM_SyncTime: 0.5 shows the previous state, 0.25 is
                // halfway, and 0 is the target.
                float rot = Mathf.LerpAngle(OSM_PrevMustBeRotation, OSM_MustBeRotation, 1f - OSM_SyncTime * 2f);
                transform.localRotation = Quaternion.Euler(0, 0, rot);
            }
            if (OSM_MustBeHere != OSM_PrevMustBeHere)
            {
                // A jump of more than 0.7 snaps straight to the target instead of blending.
                if ((OSM_PrevMustBeHere - OSM_MustBeHere).magnitude > 0.7f)
                {
                    OSM_PrevMustBeHere = OSM_MustBeHere;
                }
                Vector3 pos = OSM_PrevMustBeHere + ((OSM_MustBeHere - OSM_PrevMustBeHere) * (1f - OSM_SyncTime * 2f));
                transform.position = pos;
            }
        }
        H_math.Fade(ref OSM_SyncTime, -3f, 0.5f);
        if (OSM_SyncTime <= -2.8f)
        {
            Destroy(gameObject);
        }
    }
}
