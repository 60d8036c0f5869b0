/*
 * Holds the learnt level of each of twelve skills as int_z values and can sum them, read one by
 * SkillTypes, reset them all or replace null fields after loading. All() lists the twelve fields
 * in SkillTypes order, and every read or reset by type goes through it.
 */
using System;
using Newtonsoft.Json;

[Serializable]
public class SaveDataSkills
{
    public int_z repairValue = new int_z(0);
    public int_z repairLimit = new int_z(0);
    public int_z healChance = new int_z(0);
    public int_z healAuto = new int_z(0);
    public int_z shootDistance = new int_z(0);
    public int_z shootPrecision = new int_z(0);
    public int_z artefactEnergy = new int_z(0);
    public int_z artefactPower = new int_z(0);
    public int_z sailsManeurity = new int_z(0);
    public int_z sailsSpeed = new int_z(0);
    public int_z abordageDefence = new int_z(0);
    public int_z abordageDamage = new int_z(0);

    // Levels learnt in all; the book holds 6 pairs of 4 levels.
    [JsonIgnore]
    public int Summ
    {
        get
        {
            int sum = 0;
            // Levels 2, 3 and 0 in three skills and 0 in the rest give 7.
            foreach (int_z skill in All())
                sum += skill.Get();
            return sum;
        }
    }

    public void ResetValues()
    {
        // All() holds the fields' own int_z objects, so setting them here resets the fields
        // themselves.
        foreach (int_z skill in All())
            skill.Set(0);
    }

    public int GetSkillLevel(SkillTypes type)
    {
        int_z[] all = All();
        int index = (int)type;
        // A type outside the twelve entries gives 0 instead of throwing.
        return index >= 0 && index < all.Length ? all[index].Get() : 0;
    }

    public void CheckValues()
    {
        // Only null fields are replaced; existing levels are kept.
        if (repairValue is null) repairValue = new int_z(0);
        if (repairLimit is null) repairLimit = new int_z(0);
        if (healChance is null) healChance = new int_z(0);
        if (healAuto is null) healAuto = new int_z(0);
        if (shootDistance is null) shootDistance = new int_z(0);
        if (shootPrecision is null) shootPrecision = new int_z(0);
        if (artefactEnergy is null) artefactEnergy = new int_z(0);
        if (artefactPower is null) artefactPower = new int_z(0);
        if (sailsManeurity is null) sailsManeurity = new int_z(0);
        if (sailsSpeed is null) sailsSpeed = new int_z(0);
        if (abordageDefence is null) abordageDefence = new int_z(0);
        if (abordageDamage is null) abordageDamage = new int_z(0);
    }

    // Same order as SkillTypes.
    private int_z[] All()
    {
        // A new array is built on each call, but it holds the same objects as the fields. A new
        // skill must be added here in its SkillTypes position and in CheckValues.
        return new int_z[]
        {
            repairValue, repairLimit, healChance, healAuto, shootDistance, shootPrecision,
            artefactEnergy, artefactPower, sailsManeurity, sailsSpeed, abordageDefence, abordageDamage
        };
    }
}
