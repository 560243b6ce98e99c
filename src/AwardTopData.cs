/*
 * Describes a top-list award by name and league id, with its reward values and unlocked items, all
 * four supplied through the constructor.
 */
using System.Collections.Generic;

public class AwardTopData
{
    public string name { get; private set; }
    public string leagueId { get; private set; }
    public readonly List<AwardTopDataValues> values = new List<AwardTopDataValues>();
    public List<string> unlocks = new List<string>();

    public AwardTopData(string name, string leagueId, List<AwardTopDataValues> values, List<string> unlocks)
    {
        this.name = name;
        this.leagueId = leagueId;
        // Replaces the initial empty list with the caller's list, which is stored as given.
        this.values = values;
        this.unlocks = unlocks;
    }
}
