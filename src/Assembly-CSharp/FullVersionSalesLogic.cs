/*
 * Sale-state queries for the full-version offer, all of which report no sale. The state query
 * returns done with timeLeft at float.MinValue, and both IsStateInSales overloads return false.
 */
using System;
using UnityEngine;

public class FullVersionSalesLogic : MonoBehaviour
{
    /// <summary>
    /// Stages are listed in order, the 30 stages before the 50 stages, ending with done.
    /// </summary>
    public enum State
    {
        wait30,
        sale30,
        chance30,
        wait50,
        sale50,
        chance50,
        done
    }

    /// <summary>
    /// Returns the seconds from minVal to maxVal using tick counts, so times 90 seconds apart give
    /// 90; the result is negative when maxVal is earlier.
    /// </summary>
    private static float DeltaTime(DateTime maxVal, DateTime minVal)
    {
        TimeSpan timeSpan = new TimeSpan(minVal.Ticks);
        TimeSpan timeSpan2 = new TimeSpan(maxVal.Ticks);
        return (float)(timeSpan2 - timeSpan).TotalSeconds;
    }

    public static State GetStateByCurrentTime(DateTime targetTime, out float timeLeft, bool logout = true)
    {
        timeLeft = float.MinValue;
        return State.done;
    }

    public static bool IsStateInSales()
    {
        return false;
    }

    public static bool IsStateInSales(out float timeLeft)
    {
        timeLeft = float.MinValue;
        return false;
    }
}
