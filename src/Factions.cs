// Owner of a town (Events.InTownFortFraction): 0.. the factions, negative for none and the academy.
public enum Factions
{
    None = -1,
    Tutorial = -2,
}
