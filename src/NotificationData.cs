/// <summary>
/// Plain notice record of type, body and title, with no data binding.
/// </summary>
public class NotificationData
{
    public TypeNotice TypeNotice;
    public string TextNotice;
    public string TextTitle;
}
