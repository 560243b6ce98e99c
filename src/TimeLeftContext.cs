/*
 * Formats a remaining time given in seconds into bindable minute and second strings, and toggles
 * its visibility through IsShow.
 */
using Slash.Unity.DataBind.Core.Data;
using Slash.Unity.DataBind.Core.Presentation;

public class TimeLeftContext : Context
{
    private readonly Property<string> timeLeftProperty = new Property<string>();
    private readonly Property<string> timeLeftMinutProperty = new Property<string>();
    private readonly Property<string> timeLeftSecondProperty = new Property<string>();
    private readonly Property<bool> isShowProperty = new Property<bool>();
    public TimeLeftContext()
    {

    }

    public string TimeLeft
    {
        get { return timeLeftProperty.Value; }
        set { timeLeftProperty.Value = value; }

    }

    public string TimeLeftMinut
    {
        get { return timeLeftMinutProperty.Value; }
        set { timeLeftMinutProperty.Value = value; }

    }

    public string TimeLeftSecond
    {
        get { return timeLeftSecondProperty.Value; }
        set { timeLeftSecondProperty.Value = value; }

    }
    public bool IsShow
    {
        get { return isShowProperty.Value; }
        set { isShowProperty.Value = value; }

    }

    public void ShowTimeLeft()
    {
        IsShow = true;
    }

    /// <summary>
    /// Splits the seconds into whole minutes and the remainder, then writes the combined text plus
    /// each part. Example: 125 gives minute 2 and second 5, so TimeLeft is "02:05", TimeLeftMinut
    /// is "02" and TimeLeftSecond is "05". The "00" format only sets a minimum width, so 6000
    /// seconds gives "100:00".
    /// </summary>
    public void SetTimeLeft(int secondLeft)
    {
        int minute = secondLeft / 60;
        int second = secondLeft - minute * 60;
        TimeLeft = string.Format("{0:00}:{1:00}", minute, second);
        TimeLeftMinut = minute.ToString("00");
        TimeLeftSecond = second.ToString("00");
    }

    public void HideTimeLeft()
    {
        IsShow = false;
    }
}
