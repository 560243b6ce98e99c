/// <summary>
/// Plain property holders for Android's test, beta and prod settings. Android keeps one object per
/// environment. Each environment carries a float version, a server status, URL and int port, bundle
/// and localization URLs, and an analytics block. That block holds a ga object with gamekey and
/// skey plus an appMetrica string. No class has logic or defaults, so unset references stay null
/// and numbers stay zero.
/// </summary>
public class Ga16
{
    public string gamekey { get; set; }
    public string skey { get; set; }
}

public class Analytics16
{
    public Ga16 ga { get; set; }
    public string appMetrica { get; set; }
}
public class Test6
{
    public float version { get; set; }
    public string serverSTATUS { get; set; }
    public string serverURL { get; set; }
    public int serverPORT { get; set; }
    public string bundlesURL { get; set; }
    public string localizationURL { get; set; }
    public Analytics16 analytics { get; set; }
}

public class Ga17
{
    public string gamekey { get; set; }
    public string skey { get; set; }
}

public class Analytics17
{
    public Ga17 ga { get; set; }
    public string appMetrica { get; set; }
}
/// <summary>
/// Beta6 and Prod6 copy Test6's shape but each has its own Analytics and Ga types, so a field added
/// to one environment must be repeated in the others.
/// </summary>
public class Beta6
{
    public float version { get; set; }
    public string serverSTATUS { get; set; }
    public string serverURL { get; set; }
    public int serverPORT { get; set; }
    public string bundlesURL { get; set; }
    public string localizationURL { get; set; }
    public Analytics17 analytics { get; set; }
}

public class Ga18
{
    public string gamekey { get; set; }
    public string skey { get; set; }
}

public class Analytics18
{
    public Ga18 ga { get; set; }
    public string appMetrica { get; set; }
}
public class Prod6
{
    public float version { get; set; }
    public string serverSTATUS { get; set; }
    public string serverURL { get; set; }
    public int serverPORT { get; set; }
    public string bundlesURL { get; set; }
    public string localizationURL { get; set; }
    public Analytics18 analytics { get; set; }
}

public class Android
{
    public Test6 test { get; set; }
    public Beta6 beta { get; set; }
    public Prod6 prod { get; set; }
}
