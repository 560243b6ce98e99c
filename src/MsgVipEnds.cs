/*
 * Shows that a bought VIP has ended. Open packs the texts, a remaining-time string, a list of VIP
 * item view models and a close callback for the shared modal controller. OnEnable reads the data
 * back from the controller's last window, sets the labels and passes the list to InitVips.
 * InitVips binds each item to a prepared slot in order and hides the unused slots.
 */
using Slash.Unity.DataBind.Core.Presentation;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MsgVipEndsData
{
    public string titleText;
    public string infoText;
    public string timeLeftText;
    public List<VipItemContextData> vipsDataList;
    public Action closeAction;
}

/// <summary>
/// Окно об окончании приобретенного vip
/// </summary>
public class MsgVipEnds : MonoBehaviour {

    public int id;
    public Text TitleText;
    public Text InfoText;
    public Text TimeLeftText;

    private Action _closeAction;
    private static ModaleWindowsController _modaleWindowsController;
    public List<ContextHolder> VipsItemsList = new List<ContextHolder>();

    private void OnEnable()
    {
        var window = (MsgVipEndsData)_modaleWindowsController.LastModaleWindow.window;
        _closeAction = window.closeAction;
        TitleText.text = window.titleText;
        InfoText.text = window.infoText;
        // The time text is set exactly as given and is not hidden when empty, unlike in the
        // daily-income windows.
        TimeLeftText.text = window.timeLeftText;
        InitVips(window.vipsDataList);
    }

    #region Static
    public static void Open(string titleText,
                            string infoText,
                            string timeLeftText,
                            List<VipItemContextData> vipsDataList,
                            Action closeAction)
    {
        _modaleWindowsController = ModaleWindowsController.Instance;
        var window = new MsgVipEndsData
        {
            titleText = titleText,
            infoText = infoText,
            timeLeftText = timeLeftText,
            vipsDataList = vipsDataList,
            closeAction = closeAction
        };
        _modaleWindowsController.AddWindow(window, TypeModaleWindow.VipEnds, false, false);
    }

    public void Button_Close()
    {
        if (_closeAction != null) _closeAction();
        _modaleWindowsController.Close();
    }

    /// <summary>
    /// Slots with data get a new context and are activated again, so a slot hidden by an earlier,
    /// shorter list is shown when it is filled.
    /// </summary>
    private void InitVips(List<VipItemContextData> vipsItemsList)
    {
        // A null list throws here. An empty list gives a bound of -1 in the check below, which
        // hides every slot.
        int unlockItemsCount = vipsItemsList.Count;
        int availableSlotsCount = VipsItemsList.Count;
        for (int i = 0; i < availableSlotsCount; i++)
        {
            // Same as i < unlockItemsCount. With 3 slots and 5 items, slots 0 to 2 get items 0 to
            // 2, and items 3 and 4 are never shown.
            if (i <= (unlockItemsCount - 1))
            {
                VipsItemsList[i].SetContext(vipsItemsList[i]);
                VipsItemsList[i].gameObject.SetActive(true);
            }
            else
            {
                VipsItemsList[i].gameObject.SetActive(false);
            }
        }
        // This only logs, because the extra items were already dropped by the loop.
        if (unlockItemsCount > availableSlotsCount)
        {
            Debug.LogErrorFormat("MsgVipEnds->InitVips. Error: unlockItemsCount: {0} > availableSlotsCount: {1}", unlockItemsCount, availableSlotsCount);
        }
    }

    #endregion
}
