/// <summary>
/// Custom event with no fields; its type alone is the signal.
/// </summary>
public class CEExpChange : CustomEvent
{
}
