/*
 * Holds one offer's id, remaining count and server-second timestamps, and reports whether it is
 * live, finished or due a count decrease by comparing a caller-supplied server time against them.
 */
using UnityEngine;

public class MainOfferData
{
    public string Id;

    public long LiveEndTimestamp;
    public long FinishTimestamp;

    public int Count;
    public long DecreaseCountTimestamp;

    public MainOfferData(string id, long liveEndTimestamp, long finishTimestamp, int count, long decreaseCountTimestamp)
    {
        Id = id;
        LiveEndTimestamp = liveEndTimestamp;
        FinishTimestamp = finishTimestamp;
        Count = count;
        DecreaseCountTimestamp = decreaseCountTimestamp;
    }

    public void Clear()
    {
        // Only Id is reset, so the timestamps and Count stay, but IsEmpty reports true afterward.
        Id = string.Empty;
    }

    public int DecreaseCount(int count)
    {
        // Clamping to the old Count keeps it from growing: with Count 3, passing 5 gives 0 and
        // passing -2 gives 3.
        return Count = Mathf.Clamp(Count - count, 0, Count);
    }

    public void SetTime(long liveEndTimestamp, long finishTimestamp)
    {
        LiveEndTimestamp = liveEndTimestamp;
        FinishTimestamp = finishTimestamp;
    }

    public bool IsEmpty()
    {
        return string.IsNullOrEmpty(Id);
    }

    public bool IsLive(long serverTimeSeconds)
    {
        return serverTimeSeconds < LiveEndTimestamp && Count > 0;
    }

    public bool IsFinished(long serverTimeSeconds)
    {
        return serverTimeSeconds > FinishTimestamp;
    }

    public bool IsTimeToDecreaseCount(long serverTimeSeconds)
    {
        return serverTimeSeconds > DecreaseCountTimestamp;
    }

    public void SetDecreaseCountTimestamp(long timestamp)
    {
        DecreaseCountTimestamp = timestamp;
    }
}
