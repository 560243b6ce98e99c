/*
 * Data-binding context for the stress test scene. It exposes one string, LogPanel, stored in a
 * DataBind Property so bound views follow its changes, and the constructor seeds it with fixed
 * text.
 */
using Sfs2X.Core;
using Sfs2X.Requests;
using Sfs2X.Util;
using Sfs2X;
using Sfs2X.Exceptions;
using UnityEngine;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using Sfs2X.Entities;
using Newtonsoft.Json;
using System.Timers;
public class StressTestSceneContext : Slash.Unity.DataBind.Core.Data.Context
{
    public StressTestSceneContext()
    {
        this.LogPanel = "Сообщения";
    }

    private Slash.Unity.DataBind.Core.Data.Property<string> logPanelProperty = new Slash.Unity.DataBind.Core.Data.Property<string>();

    public string LogPanel
    {
        get
        {
            return this.logPanelProperty.Value;
        }

        set
        {
            this.logPanelProperty.Value = value;
        }
    }
}
