/*
 * Drives the ocean singleton from a weather state. SetWeather looks up the target's index in
 * states, which selects the matching entry in weatherParams. Update then moves Ocean.humidity
 * toward that entry's windPower by windScaleStep every changeRate seconds. Scale requests are
 * gathered within a frame, keeping the smallest, and applied once per frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ComunityOceanWeather : BaseWeather
{
    [Serializable]
    public struct WeatherParams
    {
        public float windPower;
    }

    [SerializeField]
    private float changeRate = 0.1f;

    [SerializeField]
    private float windScaleStep = 0.001f;

    private float scale = -1f;

    [SerializeField]
    private List<WeatherState> states;

    [SerializeField]
    private WeatherParams[] weatherParams;

    private int targetID;

    private float timer;

    public override void SetWeather(WeatherState target)
    {
        if (target != targetState)
        {
            targetState = target;
            // The target must appear in states; otherwise the index is -1 and weatherParams[-1]
            // throws in Update.
            targetID = states.IndexOf(targetState);
            changing = true;
        }
    }

    public override void SetScaleParam(float param)
    {
        // -1 marks that no request has arrived this frame, so the first one is taken as is and
        // later ones only lower it.
        if (scale == -1f)
        {
            scale = param;
        }
        else if (scale > param)
        {
            scale = param;
        }
    }

    private void Update()
    {
        if (scale != -1f)
        {
            Ocean.Singleton.scale = scale;
            scale = -1f;
        }
        if (changing)
        {
            timer += Time.deltaTime;
            if (timer >= changeRate)
            {
                timer = 0f;
                Ocean singleton = Ocean.Singleton;
                // With the defaults, going from 0 to 0.5 takes 500 steps of 0.001 at 0.1 s each,
                // which is about 50 s.
                singleton.humidity = Mathf.MoveTowards(singleton.humidity, weatherParams[targetID].windPower, windScaleStep);
                if (singleton.humidity == weatherParams[targetID].windPower)
                {
                    changing = false;
                    timer = 0f;
                }
            }
        }
    }
}
