/*
 * Base weather component with a target state and a changing flag; both virtual methods do nothing
 * here.
 */
using UnityEngine;

public class BaseWeather : MonoBehaviour
{
    public WeatherState targetState;

    public bool changing;

    public virtual void SetWeather(WeatherState target)
    {
    }

    public virtual void SetScaleParam(float param)
    {
    }
}
