/// <summary>
/// Settings holders for Mm across test, beta and prod. Mm owns one object per environment, each
/// giving a float version, server status, URL and int port, bundle and localization URLs, and
/// analytics with a ga pair of strings and an appMetrica string. No member carries logic or a
/// default value.
/// </summary>
public class Ga4
{
    public string gamekey { get; set; }
    public string skey { get; set; }
}

public class Analytics4
{
    public Ga4 ga { get; set; }
    public string appMetrica { get; set; }
}
public class Test2
{
    public float version { get; set; }
    public string serverSTATUS { get; set; }
    public string serverURL { get; set; }
    public int serverPORT { get; set; }
    public string bundlesURL { get; set; }
    public string localizationURL { get; set; }
    public Analytics4 analytics { get; set; }
}

public class Ga5
{
    public string gamekey { get; set; }
    public string skey { get; set; }
}

public class Analytics5
{
    public Ga5 ga { get; set; }
    public string appMetrica { get; set; }
}
/// <summary>
/// Beta2 and Prod2 repeat Test2's fields through their own Ga and Analytics types.
/// </summary>
public class Beta2
{
    public float version { get; set; }
    public string serverSTATUS { get; set; }
    public string serverURL { get; set; }
    public int serverPORT { get; set; }
    public string bundlesURL { get; set; }
    public string localizationURL { get; set; }
    public Analytics5 analytics { get; set; }
}

public class Ga6
{
    public string gamekey { get; set; }
    public string skey { get; set; }
}

public class Analytics6
{
    public Ga6 ga { get; set; }
    public string appMetrica { get; set; }
}
public class Prod2
{
    public float version { get; set; }
    public string serverSTATUS { get; set; }
    public string serverURL { get; set; }
    public int serverPORT { get; set; }
    public string bundlesURL { get; set; }
    public string localizationURL { get; set; }
    public Analytics6 analytics { get; set; }
}

/// <summary>
/// Any environment left unset stays null, so code must check test, beta or prod before reading
/// fields through it.
/// </summary>
public class Mm
{
    public Test2 test { get; set; }
    public Beta2 beta { get; set; }
    public Prod2 prod { get; set; }
}
