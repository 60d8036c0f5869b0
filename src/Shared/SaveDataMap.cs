/*
 * Holds the current map number, the hour of the day and the calendar date, and can test time
 * ranges, advance the date and repair loaded values.
 */
using System;

[Serializable]
public class SaveDataMap
{
    public int currentMapNumber;
    // Hour of the day, 0-24.
    public float time = 12f;
    public int_z day = new int_z(1);
    public int_z month = new int_z(1);
    public int_z year = new int_z(1700);

    // from <= to: from <= time < to; from > to: the range goes over midnight.
    public bool IsTimeInRange(float from, float to)
    {
        if (from <= to)
            return time >= from && time < to;
        return time >= from || time < to;
    }

    public bool IsNightTime()
    {
        // The range 21 to 6 crosses midnight, so 23 and 3 count as night and 12 does not.
        return IsTimeInRange(21f, 6f);
    }

    // Next day of the calendar; returns the new day of the month.
    public int IncreaseDate()
    {
        int d = day.Get() + 1;
        int m = month.Get();
        int y = year.Get();
        // The clamps only keep DaysInMonth from throwing. For example, 28.02.1701 gives 29 > 28,
        // so the date becomes 01.03.1701, and the day after 31.12 is 01.01 of the next year.
        if (d > DateTime.DaysInMonth(Math.Clamp(y, 1, 9999), Math.Clamp(m, 1, 12)))
        {
            d = 1;
            m++;
            if (m > 12)
            {
                m = 1;
                y++;
            }
        }
        day.Set(d);
        month.Set(m);
        year.Set(y);
        return d;
    }

    public string GetDate()
    {
        // Day and month are padded to two digits, so day 5, month 3, year 1700 gives "05.03.1700".
        return day.Get().ToString("00") + "." + month.Get().ToString("00") + "." + year.Get().ToString();
    }

    public void CheckValues()
    {
        if (day is null) day = new int_z(1);
        if (month is null) month = new int_z(1);
        if (year is null) year = new int_z(1700);
        if (month.Get() < 1 || month.Get() > 12) month.Set(1);
        if (year.Get() < 1 || year.Get() > 9999) year.Set(1700);
        // The day is checked last because DaysInMonth needs a valid month and year, which the two
        // lines above ensure.
        if (day.Get() < 1 || day.Get() > DateTime.DaysInMonth(year.Get(), month.Get())) day.Set(1);
        if (float.IsNaN(time) || time < 0f || time >= 24f) time = 12f;
        if (currentMapNumber < 0) currentMapNumber = 0;
    }
}
