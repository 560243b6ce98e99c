/*
 * Keeps a client clock aligned with the server. SetServerTime stores the offset between a reported
 * Unix-seconds server time and the local UTC clock, and every other method derives server time
 * from that offset. It also relays GameEnvironment's one-second tick as ActionTickOneSecond and
 * formats remaining times with localized unit keys. Until SetServerTime is called the offset is
 * zero, so server time equals local UTC time.
 */
using System;
using UnityEngine;

public class TickableEntity : ITickable, IDisposable
{
    public const long SECOND_TO_TICKS_MULTIPLIER = 10000000; // 1 sec = 10 000 000 ticks (Using .Net 4.5 System)

    public event Action ActionTickOneSecond = ()=> { };

    private long _serverTime;
    /// <summary>
    /// The number of seconds added to local Unix time: a server at 1000 against a local clock at
    /// 990 gives 10.
    /// </summary>
    private long _timeOffset;
    /// <summary>
    /// Ticks of the Unix epoch, used to convert Unix seconds to DateTime ticks and back.
    /// </summary>
    private long _beginTicks = new DateTime(1970, 1, 1, 0, 0, 0, 000, DateTimeKind.Utc).Ticks;
    DateTime constUnixtDateTime = new DateTime(1970, 1, 1, 0, 0, 0);
    public TickableEntity()
    {
        // Attaches through GameEnvironment.Instance; Dispose detaches the same handler.
        GameEnvironment.Instance.ActionTickOneSecond += FireActionTickOneSecond;
    }

    public void Dispose()
    {
        GameEnvironment.Instance.ActionTickOneSecond -= FireActionTickOneSecond;
    }

    void FireActionTickOneSecond()
    {
        ActionTickOneSecond();
    }

    public long GetServerTimeSeconds()
    {
        return UnixTimeNow() + _timeOffset;
    }

    public DateTime GetServerDateTime()
    {
        // Unix seconds times ten million plus the epoch ticks; for example, 86400 seconds gives
        // midnight UTC one day after the epoch.
        DateTime serverTimeDate = new DateTime(_beginTicks + GetServerTimeSeconds() * SECOND_TO_TICKS_MULTIPLIER, DateTimeKind.Utc);
        return serverTimeDate;
    }

    public void SetServerTime(long stime)
    {
        Debug.Log("SetServerTime stime = " + stime);

        // Example: with stime 1000 and a local value of 990 the offset is 10, so
        // GetServerTimeSeconds later returns local time plus 10.
        _timeOffset = stime - UnixTimeNow();

        Debug.Log("SetServerTime: _timeOffset = " + _timeOffset);
        Debug.Log("SetServerTime: UnixTimeNow = " + UnixTimeNow());
    }

    public long UnixTimeNow()
    {
        var timeSpan = (DateTime.UtcNow - constUnixtDateTime);
        // The cast truncates the fractional seconds.
        return (long)timeSpan.TotalSeconds;
    }

    public long GetNextServerResetTime()
    {
        DateTime tempTime = GetServerDateTime();
        DateTime nextResetTime = GetServerDateTime();
        // Aims for the next 20:00:00 server UTC. Example: at 18:30:15 the step adds 1h 29m 45s. After
        // 20:00 the hour difference is negative, so a day is added: 20:00 of the next day.
        int hours = 19 - tempTime.Hour;
        int minutes = 59 - tempTime.Minute;
        int seconds = 60 - tempTime.Second;
        nextResetTime = nextResetTime.AddHours(hours).AddMinutes(minutes).AddSeconds(seconds);
        if (hours < 0) nextResetTime = nextResetTime.AddDays(1);
        // The reset DateTime is converted back to Unix seconds by using the epoch ticks.
        long result = (nextResetTime.Ticks - GetBeginTicks()) / SECOND_TO_TICKS_MULTIPLIER;

        return result;
    }

    public TimeSpan GetVipTimeLeftSpan(long endTimestamp)
    {
        // Negative when the end time has already passed.
        TimeSpan tSpan = new TimeSpan((endTimestamp - GetServerTimeSeconds()) * SECOND_TO_TICKS_MULTIPLIER);
        return tSpan;
    }

    public string GetTimeLeft(long  endTimestamp)
    {
        string timeLeftString = string.Empty;
        // Shows the two largest units. Example: 90061 seconds gives days 1 and hours 1, so the
        // remaining minute is dropped. Past an end time, all parts are zero or negative, so only
        // the seconds branch applies.
        TimeSpan tSpan = new TimeSpan((endTimestamp - GetServerTimeSeconds()) * SECOND_TO_TICKS_MULTIPLIER);

        if(tSpan.Days > 0)
        {
            timeLeftString = string.Format("{0}{2} {1}{3}", tSpan.Days, tSpan.Hours, Localization.CheckKey("TK_D_NAME"), Localization.CheckKey("TK_H_NAME"));
        }
        else if(tSpan.Hours > 0)
        {
            timeLeftString = string.Format("{0}{2} {1}{3}", tSpan.Hours, tSpan.Minutes, Localization.CheckKey("TK_H_NAME"), Localization.CheckKey("TK_M_NAME"));
        }
        else if(tSpan.Minutes > 0)
        {
            timeLeftString = string.Format("{0}{2} {1}{3}", tSpan.Minutes, tSpan.Seconds, Localization.CheckKey("TK_M_NAME"), Localization.CheckKey("TK_S_NAME"));
        }
        else
        {
            timeLeftString = string.Format("{0}{1}", tSpan.Seconds, Localization.CheckKey("TK_S_NAME"));
        }
        return timeLeftString;
    }

    public string GetTimeLeftColon(long endTimestamp)
    {
        string timeLeftString = string.Empty;
        // Uses the same unit choice as GetTimeLeft but zero-padded with no labels. Example: 3725
        // seconds gives "01:02", meaning hours and minutes.
        TimeSpan time = new TimeSpan((endTimestamp - GetServerTimeSeconds()) * SECOND_TO_TICKS_MULTIPLIER);

        if (time.Days > 0)
        {
            timeLeftString = string.Format("{0:00}:{1:00}", time.Days, time.Hours);
        }
        else if (time.Hours > 0)
        {
            timeLeftString = string.Format("{0:00}:{1:00}", time.Hours, time.Minutes);
        }
        else if (time.Minutes > 0)
        {
            timeLeftString = string.Format("{0:00}:{1:00}", time.Minutes, time.Seconds);
        }
        else
        {
            timeLeftString = string.Format("{0:00}", time.Seconds);
        }

        return timeLeftString;
    }

    public string GetTournamentTimeLeft(int  endTimestamp)
    {
        string timeLeftString = string.Empty;

        // Once the end time is reached, the calculating-awards text replaces the countdown.
        if (!IsTournamentTimeAlive(endTimestamp))
        {
            timeLeftString = Localization.CheckKey("TK_TOURNAMENT_CALCULATE_AWARDS_NAME");
        }
        else
        {
            // Day and hour ranges show three units. Example: 3725 seconds gives 1 hour, 2 minutes
            // and 5 seconds.
            TimeSpan tSpan = new TimeSpan((endTimestamp - GetServerTimeSeconds()) * SECOND_TO_TICKS_MULTIPLIER);

            if (tSpan.Days > 0)
            {
                timeLeftString = string.Format("{0}{3} {1}{4} {2}{5}", tSpan.Days, tSpan.Hours, tSpan.Minutes, Localization.CheckKey("TK_D_NAME"), Localization.CheckKey("TK_H_NAME"), Localization.CheckKey("TK_M_NAME"));
            }
            else if (tSpan.Hours > 0)
            {
                timeLeftString = string.Format("{0}{3} {1}{4} {2}{5}", tSpan.Hours, tSpan.Minutes, tSpan.Seconds, Localization.CheckKey("TK_H_NAME"), Localization.CheckKey("TK_M_NAME"), Localization.CheckKey("TK_S_NAME"));
            }
            else if (tSpan.Minutes > 0)
            {
                timeLeftString = string.Format("{0}{2} {1}{3}", tSpan.Minutes, tSpan.Seconds, Localization.CheckKey("TK_M_NAME"), Localization.CheckKey("TK_S_NAME"));
            }
            else
            {
                timeLeftString = string.Format("{0}{1}", tSpan.Seconds, Localization.CheckKey("TK_S_NAME"));
            }
        }
        return timeLeftString;
    }

    public bool IsTournamentTimeAlive(int  endTimestamp)
    {
        // Strictly less, so the exact end second already counts as ended.
        bool isLive = GetServerTimeSeconds() < endTimestamp; 

        return isLive;
    }

    public string GetMessagesTimeLeftText(long nextFreeChatMessagesTimeLong)
    {
        string timeString = string.Empty;
        DateTime tempTime = GetServerDateTime();
        // Counts down to the next 20:00 server UTC in the same way as GetNextServerResetTime. The
        // argument only decides whether any text is produced; otherwise an empty string is
        // returned.
        int hours = 19 - tempTime.Hour;
        int minutes = 59 - tempTime.Minute;
        int seconds = 60 - tempTime.Second;
        if (hours < 0) hours += 24;

        if (nextFreeChatMessagesTimeLong > GetServerTimeSeconds())
        {
            // Shows hours and minutes with labels when at least an hour remains, and mm:ss in the
            // last hour.
            if (hours > 0)
            {
                timeString = string.Format("{0}{2} {1}{3}", hours, minutes, Localization.CheckKey("TK_H_NAME"), Localization.CheckKey("TK_M_NAME"));
            }
            else
            {
                timeString = string.Format("{0:00}:{1:00}", minutes, seconds);
            }
        }
        return timeString;
    }
    public long GetBeginTicks() {
        // Used by GetNextServerResetTime to convert reset DateTime ticks back to Unix seconds.
        return _beginTicks;
    }
}
