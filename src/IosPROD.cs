/*
 * Holds the iOS prod server list in the Server type, which matches Server2 field for field but is
 * a separate class.
 */
using System.Collections.Generic;

public class Server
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

public class IosPROD
{
    public List<Server> servers { get; set; }
}
