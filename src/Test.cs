/// <summary>
/// Defines the unnumbered Ga, Analytics and Test settings shapes, with the same fields as the
/// numbered copies; Vk uses Test for its test environment.
/// </summary>
public class Ga
{
    public string gamekey { get; set; }
    public string skey { get; set; }
}

public class Analytics
{
    public Ga ga { get; set; }
    public string appMetrica { get; set; }
}
public class Test
{
    public float version { get; set; }
    public string serverSTATUS { get; set; }
    public string serverURL { get; set; }
    public int serverPORT { get; set; }
    public string bundlesURL { get; set; }
    public string localizationURL { get; set; }
    public Analytics analytics { get; set; }
}
