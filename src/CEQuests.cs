/// <summary>
/// Custom event naming a quest event type, with a count that defaults to 1.
/// </summary>
public class CEQuests : CustomEvent
{
	public QuestEventType QuestEventType;
	public int Count = 1;
}
