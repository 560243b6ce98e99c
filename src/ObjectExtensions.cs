/// <summary>
/// Null checks in extension form for plain data objects (balance rows looked up by id):
/// awardByUnlock.IsNull() reads as "no such row".
/// </summary>
public static class ObjectExtensions
{
    public static bool IsNull(this object value)
    {
        return value == null;
    }

    public static bool IsNotNull(this object value)
    {
        return value != null;
    }
}
