using System.Collections.Generic;

/// <summary>
/// Squad chat response with a result code and its messages; the list starts empty.
/// </summary>
public class SquadMessagesData
{
    public int result;
    public List<msgs> msgs = new List<msgs>();
}
