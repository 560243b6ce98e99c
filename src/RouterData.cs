/// <summary>
/// Holds eleven settable properties, each with its own type and named after a platform or build
/// target; the empty constructor assigns none of them, so each keeps its default until set.
/// </summary>
public class RouterData
{
    public RouterData()
    {
    }

    public Vk vk { get; set; }
    public Mm mm { get; set; }
    public Rambler rambler { get; set; }
    public Torvelin torvelin { get; set; }
    public Ok ok { get; set; }
    public Android android { get; set; }
    public Ios ios { get; set; }
    public IosPROD iosPROD { get; set; }
    public IosBETA iosBETA { get; set; }
    public AndroidPROD androidPROD { get; set; }
    public AndroidBETA androidBETA { get; set; }
}
