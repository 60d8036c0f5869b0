/*
 * Moves a meteor down and back at 3 units per second on each axis, and on first reaching y ≤ 0
 * stops its particle emission and makes a splash.
 */
using UnityEngine;

public class MeteorProc : MonoBehaviour
{
    private bool Fallen;

    private void Update()
    {
        base.transform.position -= new Vector3(3f, 3f, 3f) * Time.deltaTime;
        if (base.transform.position.y <= 0f && !Fallen)
        {
            Fallen = true;
            GetComponent<ParticleSystem>().enableEmission = false;
            // Range(0,100) yields 0–99, so 81–99 add an explosion: 19 in 100 impacts.
            if (Random.Range(0, 100) > 80)
            {
                T_Core.MySelf.PutEpicBoom(base.transform.position);
            }
            T_Core.MySelf.PutEpicWaterSplash(base.transform.position);
        }
    }
}
