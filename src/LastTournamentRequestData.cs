/*
 * Holds a tournament id, an actual-or-not flag and a callback that receives the resulting
 * TournamentData, bundled together for one request.
 */
using System;
using UnityEngine;

public class LastTournamentRequestData
{
    public TournamentId tournamentId;
    public bool isActual;
    public Action<TournamentData> resultCallback;

    public LastTournamentRequestData(TournamentId tournamentId, bool isActual, Action<TournamentData> result)
    {
        this.tournamentId = tournamentId;
        this.isActual = isActual;
        resultCallback = result;
    }
}
