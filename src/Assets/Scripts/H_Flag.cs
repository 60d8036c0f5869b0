/*
 * Shows a waving flag. SetFlag picks a material and a texture tile from the flag index. Each frame
 * the flag turns to face the wind (or follows map coordinates on the global map) and steps through
 * T_Core's shared mesh animation frames every 0.04 s.
 */
using UnityEngine;


using System;

public class H_Flag : MonoBehaviour {
    int frm;
    float frmcnt;
    MeshFilter MyMesh;
    public int FlagIndex;
    public bool AutoSet;
    public H_Flag() {
        AutoSet = true;
    }
    /// <summary>
    /// Indices below 32 use an 8-column grid on the first material: index 10 gives offset (0.252,
    /// -1.753). Higher indices use a 4-column grid on the second: 37 gives tile 5, offset (0.252,
    /// -4.503).
    /// </summary>
    public void SetFlag(int index) {
        if (index == -1 || index == -2) index = 0; //Declared - flag 

        FlagIndex = index;

        if (FlagIndex < 32) {
            Renderer myRenderer = GetComponent<Renderer>();
            myRenderer.material = T_Core.MySelf.Ship_Flags_Mtrl[0];
            myRenderer.material.SetTextureOffset("_BaseMap", new Vector2((index % 8) * 0.125f + 0.002f, -1.503f - (index / 8) * 0.25f));
        } else {
            Renderer myRenderer = GetComponent<Renderer>();
            myRenderer.material = T_Core.MySelf.Ship_Flags_Mtrl[1];

            var _index = index - 32;
            Vector2 textureOffset = new Vector2(((_index) % 4) * 0.25f + 0.002f, -4.003f - (_index / 4) * 0.5f);

            myRenderer.material.SetTextureOffset("_BaseMap", textureOffset);
        }
    }
    void Awake() {
        MyMesh = GetComponent<MeshFilter>();

        if (AutoSet) {
            if (Events.Singletone != null)
                FlagIndex = Events.InTownFortFraction;
            else
                FlagIndex = 0;
		}

        if (FlagIndex == -1 || FlagIndex == -2) FlagIndex = 0; //Declared - flag 

        GetComponent<Renderer>().material.SetTextureOffset("_BaseMap", new Vector2((FlagIndex % 8) * 0.125f + 0.002f, -1.503f - (FlagIndex / 8) * 0.25f));
        // A random start frame keeps flags from moving in step.
        frm = UnityEngine.Random.Range(0, 32);
    }


    void Start() {
        if (T_Core.MySelf != null)
            MyMesh.mesh = T_Core.MySelf.Anim[frm];
    }
    void Update() {
        float hv = 0;

        if (NewGlobalMap.MapShowed)
            hv = transform.position.x * NewGlobalMap.SCALE_COORD + transform.position.z * NewGlobalMap.SCALE_COORD;
        else {
            if (T_Core.MyShip != null)
                hv = T_Core.MyShip.GetWindDirection();
        }

        transform.rotation = Quaternion.Euler(-90f, 90f, hv);

        //MY
        frmcnt += Time.deltaTime;
        // At most two 0.04 s steps are taken from the counter per frame, but the animation
        // advances only one frame; frame 38 wraps to 0.
        if (frmcnt > 0.04f) {
            frmcnt -= 0.04f;
            if (frmcnt > 0.04f) frmcnt -= 0.04f;
            frm++;
            if (frm == 38) frm = 0;

            if (T_Core.MySelf != null)
                MyMesh.mesh = T_Core.MySelf.Anim[frm];
        }
    }
}
