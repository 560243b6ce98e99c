/// <summary>
/// Pairs a reward type name with its count; both are set once in the constructor and read-only from
/// outside.
/// </summary>
public class AwardTopDataValues
{
    public string type { get; private set; }
    public int count { get; private set; }

    public AwardTopDataValues(string type, int count)
    {
        this.type = type;
        this.count = count;
    }
}
