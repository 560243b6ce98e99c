/*
 * Lists Android prod servers in the separate Server3 type, which has the same fields as the beta
 * entries, including the active flag and serverZone.
 */
using System.Collections.Generic;

public class Server3
{
    public float version { get; set; }
    public bool active { get; set; }
    public string serverSTATUS { get; set; }
    public string serverURL { get; set; }
    public int serverPORT { get; set; }
    public string bundlesURL { get; set; }
    public string localizationURL { get; set; }
    public string serverZone { get; set; }
}

public class AndroidPROD
{
    public List<Server3> servers { get; set; }
}
