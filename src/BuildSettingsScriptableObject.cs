/*
 * Asset holding the build's server type and whether logging is enabled.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "BuildSettings", menuName = "CreateBuildSettings", order = 1)]
public class BuildSettingsScriptableObject : ScriptableObject
{
    public ServerType serverType;
    public bool LogEnabled = true;
}
