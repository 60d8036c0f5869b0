/*
 * Animates an eight-tentacle creature that follows AttachTo, rises, then sinks and destroys
 * itself. Awake gives each tentacle a random rotation, speed and animation phase, and drops it
 * 0.62 below its start. Update eases the tentacles up while GoAway counts down. After that it
 * clears Ship.OctoOnMe, eases them down, and destroys the object once every tentacle is low
 * enough. A sinking effect is spawned after 3 seconds and then every 6.
 */
using UnityEngine;

public class Octopus : MonoBehaviour
{
    /// <summary>
    /// The arrays are indexed by child order and sized 8, so the object needs exactly eight
    /// tentacle children.
    /// </summary>
    float[] upDownSpeed = new float[8];
    float[] upLimit = new float[8];


    public GameObject AttachTo;
    public float GoAway;
    float SinkinFX = 3;
    void Awake()
    {
        GoAway = 2;
        FirstFrameGoAway = true;
        for (int i = 0; i < transform.childCount; i++)
        {
            upDownSpeed[i] = Random.Range(0.08f, 0.31f);

            var tentacle = transform.GetChild(i).gameObject;

            if (tentacle.transform.localPosition.x > 0)
            {
                tentacle.transform.rotation = Quaternion.Euler(0, Random.Range(80, 280), 0);
            }
            else
            {
                tentacle.transform.rotation = Quaternion.Euler(0, Random.Range(-100, 100), 0);
            }


            var tent_pos = tentacle.transform.position;
            // The starting height becomes the target for rising; the tentacle begins 0.62 below
            // it.
            upLimit[i] = tent_pos.y;
            tent_pos.y -= 0.62f;
            tentacle.transform.position = tent_pos;

            tentacle.GetComponent<Animation>().Play();
            tentacle.GetComponent<Animation>()["Take 001"].speed = Random.Range(0.11f, 0.18f);
            tentacle.GetComponent<Animation>()["Take 001"].time = Random.Range(0f, tentacle.GetComponent<Animation>()["Take 001"].length);
            tentacle.GetComponent<Animation>()["Take 001"].wrapMode = WrapMode.Loop;
        }
    }

    private void Start()
    {
        // AttachTo must be assigned before the first frame, because the splash uses its position.
        T_Core.MySelf.PutEpicWaterSplash(AttachTo.transform.position, 1.2f);
    }
    bool FirstFrameGoAway = true;
    void Update()
    {
        SinkinFX -= Time.deltaTime;
        if(SinkinFX < 0)
        {
            T_Core.MySelf.PutSinkinFast(this.gameObject.transform.position);
            SinkinFX = 6;
        }

        if (AttachTo != null)
        {
            transform.position = AttachTo.transform.position;
        }




        
        // GoAway is public, so other code can shorten or extend the stay.
        if (GoAway < 0)
        {
            if (FirstFrameGoAway)
            {
                if (AttachTo != null)
                {
                    AttachTo.GetComponent<Ship>().OctoOnMe = null;
                    AttachTo = null;
                }
                



                FirstFrameGoAway = false;
                for (int i = 0; i < 8; i++)
                {
                    upDownSpeed[i] = Random.Range(0.07f, 0.25f);
                    transform.GetChild(i).gameObject.GetComponent<Animation>()["Take 001"].speed = Random.Range(0.17f, 0.25f);
                }
            }

            bool okSink = true;
            for (int i = 0; i < 8; i++)
            {
                var tentacle = transform.GetChild(i).gameObject;
                tentacle.GetComponent<Animation>()["Take 001"].speed = Random.Range(0.2f, 0.25f);
                var tent_pos = tentacle.transform.position;
                H_math.Fade(ref tent_pos.y, upLimit[i] - 0.62f, upDownSpeed[i] * 1.25f);
                tentacle.transform.position = tent_pos;
                // Sinking counts as done once every tentacle is within 0.01 of its lowered target,
                // so the fade never has to land on it exactly.
                if(upLimit[i] - 0.61f < tent_pos.y)
                {
                    okSink = false;
                }
            }
            if(okSink)
            {
                DestroyImmediate(this.gameObject);
            }
        }
        else
        {
            // Re-arms the detach step in case GoAway is raised again after it has run out.
            FirstFrameGoAway = true;

            GoAway -= Time.deltaTime;



            for (int i = 0; i < 8; i++)
            {
                var tentacle = transform.GetChild(i).gameObject;



                var tent_pos = tentacle.transform.position;
                H_math.Fade(ref tent_pos.y, upLimit[i], upDownSpeed[i]);


                tentacle.transform.position = tent_pos;
            }
        }
    }
}
