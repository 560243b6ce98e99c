using System.Collections.Generic;

/// <summary>
/// Cached answer to one tournament request: the group and its ranking, or only the id with a null
/// groupData when the server sent nothing. Player tournaments fill topPlayersList, squad
/// tournaments topSquadsList. The entry is served until expireTimestamp (realtimeSinceStartup).
/// </summary>
public class TournamentData
{
	public TournamentData(TournamentId tournamentId, bool isActual, float expireTimestamp)
	{
		this.tournamentId = tournamentId;
		this.isActual = isActual;
		this.expireTimestamp = expireTimestamp;
	}

	public TournamentData(TournamentId tournamentId, LeagueGroupData groupData, bool isActual, bool isPlayerGroup, float expireTimestamp, List<TopPlayerData> topPlayersList)
		: this(tournamentId, isActual, expireTimestamp)
	{
		this.groupData = groupData;
		this.isPlayerGroup = isPlayerGroup;
		this.topPlayersList = topPlayersList;
	}

	public TournamentData(TournamentId tournamentId, LeagueGroupData groupData, bool isActual, bool isPlayerGroup, float expireTimestamp, List<TopSquadData> topSquadsList)
		: this(tournamentId, isActual, expireTimestamp)
	{
		this.groupData = groupData;
		this.isPlayerGroup = isPlayerGroup;
		this.topSquadsList = topSquadsList;
	}

	public TournamentId tournamentId { get; private set; }
	public LeagueGroupData groupData { get; private set; }
	public bool isActual { get; private set; }
	public bool isPlayerGroup { get; private set; }
	public float expireTimestamp { get; private set; }
	public List<TopPlayerData> topPlayersList { get; private set; }
	public List<TopSquadData> topSquadsList { get; private set; }
}
