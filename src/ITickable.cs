/*
 * Server-time clock: a one-second tick event, setting and reading server time, and helpers that
 * format time left until timestamps.
 */
using System;

public interface ITickable : IDisposable
{
    event Action ActionTickOneSecond;

    long GetServerTimeSeconds();
    DateTime GetServerDateTime();
    void SetServerTime(long stime);
    long UnixTimeNow();
    long GetBeginTicks();
    /// <summary>
    /// The tournament helpers take int end timestamps while the others take long.
    /// </summary>
    string GetTournamentTimeLeft(int endTimestamp);
    bool IsTournamentTimeAlive(int endTimestamp);
    string GetMessagesTimeLeftText(long nextFreeChatMessagesLongTime);
    TimeSpan GetVipTimeLeftSpan(long endTimestamp);
    string GetTimeLeft(long endTimestamp);
    string GetTimeLeftColon(long endTimestamp);
    long GetNextServerResetTime();
}
