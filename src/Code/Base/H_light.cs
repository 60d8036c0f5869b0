/*
 * Keeps a pool of seven point lights for short flashes. Awake takes the scene light named H_light
 * and clones it. PutLight places a flash in a free slot, or else reuses the busy slot with the
 * lowest age. Update fades each flash to zero and frees its slot. LightAge doubles as the busy
 * flag, with 0 meaning free.
 */
using UnityEngine;

public class H_light : MonoBehaviour {
    public static Color colorCanonFire = new Color(1, 0.64f, 0.34f, 1);
    public static Color colorMeteorFire = new Color(0.9f, 0.4f, 0);
    public static Color colorMinesExplosion = new Color(0.8f, 0.1f, 0);
    public static Color colorGunFire = colorCanonFire;
    public static Color colorSparks = new Color(0.66f, 0.66f, 1);
    public static Color colorTornado = colorSparks;
    /// <summary>
    /// Halfway between red and yellow, giving an orange.
    /// </summary>
    public static Color colorBarrelExplosion = ((Color.red + Color.yellow) * 0.5f);


    const int LIGHT_COUNT = 7;

    static Light[] PointLight = new Light[LIGHT_COUNT];
    static float[] LightAge = new float[LIGHT_COUNT];

    public static void PutLight(Vector3 _position, float _Radius, float _Intens, Color _color) {
        int i;
        // Starting best age: when no slot is free, only busy slots younger than 100 can be taken
        // over.
        float age = 100;

        int _j = -1;

        for (i = 0; i < LIGHT_COUNT; i++) {
            if (LightAge[i] == 0) {
                _j = i;
                break;
            } else {
                if (LightAge[i] < age) {
                    age = LightAge[i];
                    _j = i;
                }
            }
        }

        PointLight[_j].enabled = true;
        PointLight[_j].transform.position = _position;
        PointLight[_j].range = _Radius;
        PointLight[_j].intensity = _Intens;
        PointLight[_j].color = _color;
        // Age 1 marks the slot busy, and Update adds elapsed seconds to it while the light fades.
        LightAge[_j] = 1;
    }

    // Use this for initialization
    private void Awake() {
        PointLight[0] = GameObject.Find("H_light").GetComponent<Light>();
        PointLight[0].intensity = 0;
        LightAge[0] = 0;

        for (int i = 1; i < LIGHT_COUNT; i++) {
            PointLight[i] = Instantiate(PointLight[0]);
            LightAge[i] = 0;
            PointLight[i].enabled = false;
        }
    }

    // Update is called once per frame
    private void Update() {
        for (int i = 0; i < LIGHT_COUNT; i++) {
            if (LightAge[i] != 0) {
                float intens = PointLight[i].intensity;
                if (intens != 0) {
                    // Fades at 15 intensity units per second, so a flash of intensity 3 lasts
                    // about 0.2 s.
                    H_math.Fade(ref intens, 0, 15);
                    LightAge[i] += Time.deltaTime;
                    if (intens == 0) {
                        LightAge[i] = 0;
                        PointLight[i].enabled = false;
                    }
                    PointLight[i].intensity = intens;
                }
            }
        }
    }
}
