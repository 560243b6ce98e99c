/*
 * Keeps data-bound labels, a visibility flag and a list of history entries for a battle feed.
 * ShowHistoryEvent adds an entry to ItemsHistory and passes a callback that gets the GameObject
 * created for that entry. The callback makes it the first child of its parent, fades its text in,
 * then out, then deactivates the object.
 */
using DG.Tweening;
using Slash.Unity.DataBind.Core.Data;
using UnityEngine;
using UnityEngine.UI;

public class BattleHistoryContext : Context {
	private readonly Property<string> nameFirstProperty = new Property<string>();
	private readonly Property<string> nameSecondProperty = new Property<string>();
	private readonly Property<string> nameActionProperty = new Property<string>();
    private readonly Property<bool> isShowProperty = new Property<bool>();
    
	private readonly Collection<HistoryContextData> itemsHistory = new Collection<HistoryContextData>();

	public string NameFirst {
		get { return nameFirstProperty.Value; }
		set { nameFirstProperty.Value = value; }
	}

	public string NameSecond {
		get { return nameSecondProperty.Value; }
		set { nameSecondProperty.Value = value; }
	}

	public string NameAction {
		get { return nameActionProperty.Value; }
		set { nameActionProperty.Value = value; }
	}

    public bool IsShow
    {
        get { return isShowProperty.Value; }
        set { isShowProperty.Value = value; }
    }

    public Collection<HistoryContextData> ItemsHistory
	{
		get { return itemsHistory; }
	}

	internal void ShowHistoryEvent(string text, Color textColor, float showTime) {
		var historyEventData = new HistoryContextData {                        
			TextMessage = string.Format("{0}", text),
			ColorText = textColor
		};
        
        // The lambda captures this entry and showTime, so each created object is animated with its
        // own duration.
        ItemsHistory.Add(historyEventData, x => OnHistoryEventInstantiated(x, historyEventData, showTime));
	
	}
    

    private void OnHistoryEventInstantiated(GameObject historyEventObject, HistoryContextData historyEventData,
		float showTime)
    {

        var eventText = historyEventObject.GetComponentInChildren<Text>();
        // Making the object the first sibling puts the newest entry ahead of older ones in the
        // parent's child order.
        historyEventObject.transform.SetAsFirstSibling();




        // With showTime 3, alpha tweens to 1 over 3 s, then to 0 over 1 s, then the object is
        // deactivated; the entry itself stays in ItemsHistory.
        eventText.DOFade(1, showTime).OnComplete(() => {
            eventText.DOFade(0, 1f).OnComplete(() => {
                historyEventObject.SetActive(false);
            });
        });
    }

   
}
