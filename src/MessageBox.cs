/*
 * A singleton that opens message windows by cloning a template child whose name matches the
 * requested component type. Before a clone is shown, each other active window is hidden and pushed
 * onto the front of activeMsgQueue. Closing destroys a window and reshows the front entry, so the
 * most recently hidden window returns first. The PanelBack backdrop fades in with the first
 * non-progress window and is hidden when a close finds the queue empty. listOpenWindow tracks the
 * clones so that CloseAll can destroy them.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MessageBox : MonoBehaviour {

    /// <summary>
    /// Set by the first Awake; any later duplicate destroys its own GameObject immediately.
    /// </summary>
    public static MessageBox Instance;
    public GameObject PanelBack;

    Queue<Transform> activeMsgQueue = new Queue<Transform>();
    private List<Transform> listOpenWindow = new List<Transform>();

    void Awake() {

        if (Instance == null) {
            Instance = this;
        }  else if (Instance != this) {
            DestroyImmediate(this.gameObject);
            return;
        }

        // All children start hidden, templates included, so Load's scan of active children finds
        // open clones and not templates.
        for(int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
        if(PanelBack != null)
        {
            PanelBack.SetActive(false);
        }

    }

    public T Load<T>() {

        // The template is the direct child named exactly like T; for example,
        // Load<MsgProgressIndicator>() looks for a child called MsgProgressIndicator. If it is
        // missing, an error is logged and default(T) is returned.
        Transform item = transform.Find(typeof(T).Name);
        if (item == null) {
            Debug.LogError("not found msg wndow: " + typeof(T));
            return default(T);
        }

        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).gameObject.activeInHierarchy && transform.GetChild(i).gameObject != PanelBack)
            {
                // Prepending makes the queue work as a stack: if children 2 and 5 are active, 2 is
                // prepended and then 5, so 5 is dequeued first.
                activeMsgQueue = new Queue<Transform>(new[] { transform.GetChild(i) }.Concat(activeMsgQueue));
                transform.GetChild(i).gameObject.SetActive(false);
            }
        }
 
        GameObject copy = Instantiate(item.gameObject);
        copy.transform.localScale = Vector3.zero;
        copy.transform.DOScale(1, 0.3f).SetEase(Ease.Flash);
        copy.GetComponent<RectTransform>().SetParent(item.parent, false);
        copy.gameObject.SetActive(true);
        listOpenWindow.Add(copy.transform);

        // A progress indicator returns here, so it gets no backdrop and no sound, and the mouse
        // lock is left unchanged.
        if (typeof(T) == typeof(MsgProgressIndicator))
        {
            return copy.GetComponent<T>();
        }

        if (PanelBack != null && !PanelBack.activeSelf)
        {
	        SetActiveBackgroundImage(true);
        }
        if (typeof(T) != typeof(MsgNotEnoughResource))
        {
            MonoBehaviourSingleton<SoundManager>.Instance.PlayModaleWindowStart();
        }
        else
        {
            MonoBehaviourSingleton<SoundManager>.Instance.PlayNotEnoughResource();
        }

        MouseLock.MouseLocked = false;
        return copy.GetComponent<T>();
    }

    public void Close<T>() {
        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).gameObject.activeInHierarchy && transform.GetChild(i).gameObject != PanelBack && 
                transform.GetChild(i).GetComponent<T>() != null)
            {
                listOpenWindow.Remove(transform.GetChild(i));
                Destroy(transform.GetChild(i).gameObject);
            }
        }

        // Only one hidden window is reshown per close, and the backdrop stays while any window
        // remains queued.
        if (activeMsgQueue.Count > 0)
        {
            Transform openMsg = activeMsgQueue.Dequeue();
            if (openMsg != null)
            {
                openMsg.gameObject.SetActive(true);
            }
        }
        else if (PanelBack != null && PanelBack.activeSelf)
        {
            SetActiveBackgroundImage(false);
        }
    }

    public void Close(Transform mbox)
    {
        if (mbox)
        {
            listOpenWindow.Remove(mbox);
            Destroy(mbox.gameObject);
        }
        
        if (activeMsgQueue.Count > 0)
        {
            Transform openMsg = activeMsgQueue.Dequeue();
            if (openMsg != null)
            {
                openMsg.gameObject.SetActive(true);
            }
        } 
        else if(PanelBack.activeSelf)
        {
            SetActiveBackgroundImage(false);
        }
    }

    public void CloseAll()
    {
        while (listOpenWindow.Count > 0)
        {
            // Destroy is deferred, so windows are also removed from the list by hand to end the
            // loop; the queue is emptied afterwards.
            Destroy(listOpenWindow.Last().gameObject);
            listOpenWindow.Remove(listOpenWindow.Last());

        }
        activeMsgQueue.Clear();

        if (PanelBack.activeSelf)
        {
            SetActiveBackgroundImage(false);
        }
    }

    private void SetActiveBackgroundImage(bool isActive)
    {
        if (isActive)
        {
            PanelBack.SetActive(true);
            // Fades the backdrop to alpha 0.8627451 over 0.3 s; hiding sets alpha to 0, so the
            // next show fades in from transparent.
            PanelBack.GetComponent<Image>().DOFade(0.8627451f, 0.3f);
        }
        else
        {
            var tempColor = PanelBack.GetComponent<Image>().color;
            tempColor.a = 0;
            PanelBack.SetActive(false);
            PanelBack.GetComponent<Image>().color = tempColor;
        }
    }
}
