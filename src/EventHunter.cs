/*
 * Gives a UI element pointer feedback through DOTween and graphic colours. A click briefly shrinks
 * every transform in ScaleTransform and springs it back. Hovering tints every graphic in
 * SelectObjects cyan, and leaving restores the colours saved on entry. Pointer down and up do
 * nothing.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EventHunterColorData
{
    public int id;
    public Color color;
}

public class EventHunter : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{

    public List<Transform> ScaleTransform;
    public List<Graphic> SelectObjects;
    /// <summary>
    /// Each pointer enter appends one colour per graphic, tagged by index, and exit reads entry i
    /// back for graphic i.
    /// </summary>
    private List<EventHunterColorData> saveColor = new List<EventHunterColorData>();
    public void OnPointerClick(PointerEventData eventData)
    {
        // Each transform goes to 0.8 in x and y over 0.2 seconds, then back to 1, so one click
        // takes 0.4 seconds.
        foreach (Transform trans in ScaleTransform)
            trans.DOScale(new Vector3(0.8f, 0.8f, 1), 0.2f).OnComplete(() =>
            {
                trans.DOScale(new Vector3(1, 1, 1), 0.2f);
            });
    }

    public void OnPointerDown(PointerEventData eventData)
    {

    }

    public void OnPointerUp(PointerEventData eventData)
    {

    }


    public void OnPointerEnter(PointerEventData eventData)
    {
        for (int i = 0; i < SelectObjects.Count; i++)
        {
            saveColor.Add(new EventHunterColorData() { color = SelectObjects[i].color, id = i });
            SelectObjects[i].color = Color.cyan;
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        for (int i = 0; i < SelectObjects.Count; i++)
        {
            SelectObjects[i].color = saveColor[i].color;
        }
    }
}
