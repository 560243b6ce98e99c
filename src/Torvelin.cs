/// <summary>
/// Property holders for Torvelin's environments. Each of Test4, Beta4 and Prod4 carries a float
/// version, server status, URL and int port, bundle and localization URLs, and an analytics object
/// pairing a ga object of two strings with an appMetrica string. The classes hold no logic or
/// defaults.
/// </summary>
public class Ga10
{
    public string gamekey { get; set; }
    public string skey { get; set; }
}

public class Analytics10
{
    public Ga10 ga { get; set; }
    public string appMetrica { get; set; }
}
public class Test4
{
    public float version { get; set; }
    public string serverSTATUS { get; set; }
    public string serverURL { get; set; }
    public int serverPORT { get; set; }
    public string bundlesURL { get; set; }
    public string localizationURL { get; set; }
    public Analytics10 analytics { get; set; }
}

public class Ga11
{
    public string gamekey { get; set; }
    public string skey { get; set; }
}

public class Analytics11
{
    public Ga11 ga { get; set; }
    public string appMetrica { get; set; }
}
/// <summary>
/// Beta4 and Prod4 mirror Test4 exactly but through separate Analytics and Ga types, so adding a
/// field means editing each copy.
/// </summary>
public class Beta4
{
    public float version { get; set; }
    public string serverSTATUS { get; set; }
    public string serverURL { get; set; }
    public int serverPORT { get; set; }
    public string bundlesURL { get; set; }
    public string localizationURL { get; set; }
    public Analytics11 analytics { get; set; }
}

public class Ga12
{
    public string gamekey { get; set; }
    public string skey { get; set; }
}

public class Analytics12
{
    public Ga12 ga { get; set; }
    public string appMetrica { get; set; }
}
public class Prod4
{
    public float version { get; set; }
    public string serverSTATUS { get; set; }
    public string serverURL { get; set; }
    public int serverPORT { get; set; }
    public string bundlesURL { get; set; }
    public string localizationURL { get; set; }
    public Analytics12 analytics { get; set; }
}

/// <summary>
/// Groups the test, beta and prod environment settings for Torvelin; any environment missing from the
/// data stays null.
/// </summary>
public class Torvelin
{
    /// <summary>
    /// Each property is independent; nothing in these classes ties the three environments together
    /// or chooses one.
    /// </summary>
    public Test4 test { get; set; }
    public Beta4 beta { get; set; }
    public Prod4 prod { get; set; }
}
