/// <summary>
/// Environment settings for Rambler with no behaviour, only get/set properties. Rambler groups
/// test, beta and prod objects, each holding a float version, server status, URL and int port,
/// bundle and localization URLs, and analytics made of a ga object with two strings and an
/// appMetrica string.
/// </summary>
public class Ga7
{
    public string gamekey { get; set; }
    public string skey { get; set; }
}

public class Analytics7
{
    public Ga7 ga { get; set; }
    public string appMetrica { get; set; }
}
public class Test3
{
    public float version { get; set; }
    public string serverSTATUS { get; set; }
    public string serverURL { get; set; }
    public int serverPORT { get; set; }
    public string bundlesURL { get; set; }
    public string localizationURL { get; set; }
    public Analytics7 analytics { get; set; }
}

public class Ga8
{
    public string gamekey { get; set; }
    public string skey { get; set; }
}

public class Analytics8
{
    public Ga8 ga { get; set; }
    public string appMetrica { get; set; }
}
/// <summary>
/// Beta3 and Prod3 carry exactly Test3's fields but through their own Analytics and Ga classes, so
/// any shape change has to be repeated in each.
/// </summary>
public class Beta3
{
    public float version { get; set; }
    public string serverSTATUS { get; set; }
    public string serverURL { get; set; }
    public int serverPORT { get; set; }
    public string bundlesURL { get; set; }
    public string localizationURL { get; set; }
    public Analytics8 analytics { get; set; }
}

public class Ga9
{
    public string gamekey { get; set; }
    public string skey { get; set; }
}

public class Analytics9
{
    public Ga9 ga { get; set; }
    public string appMetrica { get; set; }
}
public class Prod3
{
    public float version { get; set; }
    public string serverSTATUS { get; set; }
    public string serverURL { get; set; }
    public int serverPORT { get; set; }
    public string bundlesURL { get; set; }
    public string localizationURL { get; set; }
    public Analytics9 analytics { get; set; }
}

public class Rambler
{
    public Test3 test { get; set; }
    public Beta3 beta { get; set; }
    public Prod3 prod { get; set; }
}
