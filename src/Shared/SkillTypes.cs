// The skills in the order of the skill book (Skills.SelectSkill index).
public enum SkillTypes
{
    repairValue,
    repairLimit,
    healChance,
    healAuto,
    shootDistance,
    shootPrecision,
    artefactEnergy,
    artefactPower,
    sailsManeurity,
    sailsSpeed,
    abordageDefence,
    abordageDamage,
}
