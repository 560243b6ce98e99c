/// <summary>
/// Environment settings for Ok in three parallel shapes. Ok holds test, beta and prod objects, each
/// with a float version, server status, URL and int port, bundle and localization URLs, and
/// analytics containing a ga object of two strings plus an appMetrica string. There is no behaviour
/// here, only get/set properties.
/// </summary>
public class Ga13
{
    public string gamekey { get; set; }
    public string skey { get; set; }
}

public class Analytics13
{
    public Ga13 ga { get; set; }
    public string appMetrica { get; set; }
}
public class Test5
{
    public float version { get; set; }
    public string serverSTATUS { get; set; }
    public string serverURL { get; set; }
    public int serverPORT { get; set; }
    public string bundlesURL { get; set; }
    public string localizationURL { get; set; }
    public Analytics13 analytics { get; set; }
}

public class Ga14
{
    public string gamekey { get; set; }
    public string skey { get; set; }
}

public class Analytics14
{
    public Ga14 ga { get; set; }
    public string appMetrica { get; set; }
}
/// <summary>
/// Beta5 and Prod5 match Test5 field for field but use their own Analytics and Ga classes, so shape
/// changes must be made in all three.
/// </summary>
public class Beta5
{
    public float version { get; set; }
    public string serverSTATUS { get; set; }
    public string serverURL { get; set; }
    public int serverPORT { get; set; }
    public string bundlesURL { get; set; }
    public string localizationURL { get; set; }
    public Analytics14 analytics { get; set; }
}

public class Ga15
{
    public string gamekey { get; set; }
    public string skey { get; set; }
}

public class Analytics15
{
    public Ga15 ga { get; set; }
    public string appMetrica { get; set; }
}
public class Prod5
{
    public float version { get; set; }
    public string serverSTATUS { get; set; }
    public string serverURL { get; set; }
    public int serverPORT { get; set; }
    public string bundlesURL { get; set; }
    public string localizationURL { get; set; }
    public Analytics15 analytics { get; set; }
}

public class Ok
{
    public Test5 test { get; set; }
    public Beta5 beta { get; set; }
    public Prod5 prod { get; set; }
}
