/*
 * Holds a batch of broadcast chat messages; the list starts empty, not null.
 */
using System.Collections.Generic;

public class PublicMessageBroadcastData
{
    public List<msgs> msgs = new List<msgs>();
}
