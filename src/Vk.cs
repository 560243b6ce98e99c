/// <summary>
/// Settings holders for Vk. Vk groups test, beta and prod objects, where beta and prod each give a
/// float version, server status, URL and int port, bundle and localization URLs, and analytics of a
/// ga pair and an appMetrica string.
/// </summary>
public class Ga2
{
    public string gamekey { get; set; }
    public string skey { get; set; }
}

public class Analytics2
{
    public Ga2 ga { get; set; }
    public string appMetrica { get; set; }
}
public class Beta
{
    public float version { get; set; }
    public string serverSTATUS { get; set; }
    public string serverURL { get; set; }
    public int serverPORT { get; set; }
    public string bundlesURL { get; set; }
    public string localizationURL { get; set; }
    public Analytics2 analytics { get; set; }
}

public class Ga3
{
    public string gamekey { get; set; }
    public string skey { get; set; }
}

public class Analytics3
{
    public Ga3 ga { get; set; }
    public string appMetrica { get; set; }
}
public class Prod
{
    public float version { get; set; }
    public string serverSTATUS { get; set; }
    public string serverURL { get; set; }
    public int serverPORT { get; set; }
    public string bundlesURL { get; set; }
    public string localizationURL { get; set; }
    public Analytics3 analytics { get; set; }
}

public class Vk
{
    /// <summary>
    /// test reuses the shared Test class, whose analytics use the unnumbered Analytics and Ga
    /// types.
    /// </summary>
    public Test test { get; set; }
    public Beta beta { get; set; }
    public Prod prod { get; set; }
}
