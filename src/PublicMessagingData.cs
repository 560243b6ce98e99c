using System.Collections.Generic;

/// <summary>
/// Public chat response with a result code, an online count and its messages; the list starts
/// empty.
/// </summary>
public class PublicMessagingData
{
    public int result;
	public int online;
	public List<msgs> msgs = new List<msgs>();
}
