/*
 * Wraps the instantiated weather component. It maps rain/wind flags to a WeatherState and converts
 * distance from town into an ocean scale value that ramps linearly between scaleParamMin and
 * scaleParamMax. Awake must run before state or isChangingState is used, because weather is
 * created there.
 */
using UnityEngine;

public class WaterWeatherController : SingletonMonoBehaviour<WaterWeatherController>
{
    public float scaleParamMin = 1f;

    public float scaleParamMax = 5f;

    public float nearTownDistance = 35f;

    public float farTownDistance = 350f;

    [SerializeField]
    private BaseWeather comunityWeather;

    public BaseWeather weather;

    public bool isChangingState => weather.changing;

    public WeatherState state
    {
        get
        {
            return weather.targetState;
        }
        set
        {
            weather.SetWeather(value);
        }
    }

    protected override void Awake()
    {
        base.Awake();
        // The serialized reference is a prefab; the working instance is a child of this object.
        weather = Object.Instantiate(comunityWeather, base.transform).GetComponent<BaseWeather>();
    }

    public void SetState(bool rain, bool wind)
    {
        if (rain && wind)
        {
            state = WeatherState.RainyAndWindy;
        }
        else if (rain && !wind)
        {
            state = WeatherState.Rainy;
        }
        else if (!rain && wind)
        {
            state = WeatherState.Windy;
        }
        else if (!rain && !wind)
        {
            state = WeatherState.Sunny;
        }
    }

    public void SetScaleParam(float dist)
    {
        if (dist <= nearTownDistance)
        {
            weather.SetScaleParam(scaleParamMin);
            return;
        }
        // Distance past the near radius is scaled across farTownDistance; with the defaults, dist
        // 210 gives 175/350 = 0.5 and a scale of 3, and dist 385 or more gives 5.
        dist -= nearTownDistance;
        float ratio = ((dist < farTownDistance) ? (dist / farTownDistance) : 1f);
        float range = scaleParamMax - scaleParamMin;
        weather.SetScaleParam(scaleParamMin + range * ratio);
    }
}
