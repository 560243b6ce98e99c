/*
 * Describes one sub-menu tab by numeric id, container id, type, display name and locked flag.
 */
using UnityEngine;

public class TabsSubMenu{

    public int idTab;
    public string idContainer;
    public SubTabType TabType;
    public string nameTab;
    public bool isLocked;

}
