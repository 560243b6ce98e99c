/// <summary>
/// Property holders for iOS test, beta and prod settings, with no logic. Ios keeps one object per
/// environment, and each gives a float version, server status, URL, int port, bundle and
/// localization URLs. Its analytics is made of a ga object with two strings plus an appMetrica
/// string. Unset references stay null and numbers stay zero.
/// </summary>
public class Ga19
{
    public string gamekey { get; set; }
    public string skey { get; set; }
}

public class Analytics19
{
    public Ga19 ga { get; set; }
    public string appMetrica { get; set; }
}
public class Test7
{
    public float version { get; set; }
    public string serverSTATUS { get; set; }
    public string serverURL { get; set; }
    public int serverPORT { get; set; }
    public string bundlesURL { get; set; }
    public string localizationURL { get; set; }
    public Analytics19 analytics { get; set; }
}

public class Ga20
{
    public string gamekey { get; set; }
    public string skey { get; set; }
}

public class Analytics20
{
    public Ga20 ga { get; set; }
    public string appMetrica { get; set; }
}
/// <summary>
/// Beta7 and Prod7 duplicate Test7 field for field through their own Analytics and Ga types, so a
/// change to one environment's shape must be copied to the others.
/// </summary>
public class Beta7
{
    public float version { get; set; }
    public string serverSTATUS { get; set; }
    public string serverURL { get; set; }
    public int serverPORT { get; set; }
    public string bundlesURL { get; set; }
    public string localizationURL { get; set; }
    public Analytics20 analytics { get; set; }
}

public class Ga21
{
    public string gamekey { get; set; }
    public string skey { get; set; }
}

public class Analytics21
{
    public Ga21 ga { get; set; }
    public string appMetrica { get; set; }
}
public class Prod7
{
    public float version { get; set; }
    public string serverSTATUS { get; set; }
    public string serverURL { get; set; }
    public int serverPORT { get; set; }
    public string bundlesURL { get; set; }
    public string localizationURL { get; set; }
    public Analytics21 analytics { get; set; }
}

public class Ios
{
    public Test7 test { get; set; }
    public Beta7 beta { get; set; }
    public Prod7 prod { get; set; }
}
