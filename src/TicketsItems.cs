using System.Collections.Generic;

/// <summary>
/// Ticket packs on sale; the first pack is the one offered in battle.
/// </summary>
public class TicketsItems
{
	public List<Tickets> items = new List<Tickets>();
}
