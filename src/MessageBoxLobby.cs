/*
 * A lobby version of the message window singleton. Load clones the child template named after T
 * and shows it at once if no other window is open; otherwise it queues the clone behind the open
 * one. Close destroys the given window and either shows the next queued clone or, when none is
 * left, hides PanelBack after a 0.05 s delayed call. Awake overwrites Instance each time and hides
 * every child.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MessageBoxLobby : MonoBehaviour {

    public static MessageBoxLobby Instance;
    public GameObject PanelBack;

    Queue<Transform> activeMsgQueue = new Queue<Transform>();
    Tween hideBackTween;

    void Awake() {
        Instance = this;
        for(int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
        PanelBack.SetActive(false);
    }

    public T Load<T>() {

        Transform item = transform.Find(typeof(T).Name);
        if (item == null) {
            Debug.LogError("not found msg wndow: " + typeof(T));
            return default(T);
        }

        GameObject copy = Instantiate(item.gameObject);
        // The clone stays inactive until its turn; a queued clone is activated later by Close.
        copy.SetActive(false);
        copy.transform.localScale = Vector3.zero;
        copy.transform.DOScale(1, 0.2f).SetEase(Ease.Flash);
        copy.GetComponent<RectTransform>().SetParent(item.parent, false);

        bool isOpenWindow = false;
        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).gameObject.activeInHierarchy && transform.GetChild(i).gameObject != PanelBack)
            {
                isOpenWindow = true;
            }
        }
        if (isOpenWindow)
        {
            activeMsgQueue.Enqueue(copy.transform);
        }
        // An empty queue means nothing waits ahead, so the clone shows now; for example, with one
        // window open the clone is enqueued, the count becomes 1, and it stays hidden.
        if (activeMsgQueue.Count == 0)
        {
            copy.SetActive(true);
        }

        if (hideBackTween != null) hideBackTween.Kill();
        // The backdrop remains active during the 0.05 s hide delay, so a window loaded then skips
        // the fade-in and keeps the backdrop.
        if (!PanelBack.activeInHierarchy)
        {
            SetActiveBackgroundImage(true);
        }
        MonoBehaviourSingleton<SoundManager>.Instance.PlayModaleWindowStart();
        MouseLock.MouseLocked = false;
        return copy.GetComponent<T>();
    }

    public void Close(Transform mbox)
    {
        Destroy(mbox.gameObject);
        // With an empty queue, both this check and the else branch below request the hide; the
        // second call kills the first delayed call, so the hide runs once.
        if (activeMsgQueue.Count == 0 && PanelBack.activeInHierarchy) {
            SetActiveBackgroundImage(false);
        }
        if (activeMsgQueue.Count > 0)
        {
            Transform openMsg = activeMsgQueue.Dequeue();
            if (openMsg != null)
            {
                openMsg.gameObject.SetActive(true);
            }
        }
        else if (PanelBack.activeInHierarchy)
        {
            SetActiveBackgroundImage(false);
        }
    }

    private void SetActiveBackgroundImage(bool isActive)
    {
        if (isActive)
        {
            PanelBack.SetActive(true);
            PanelBack.GetComponent<Image>().DOFade(0.8627451f, 0.3f);
        }
        else
        {
            // Hiding waits 0.05 s; a window loaded before then kills this call and keeps the
            // backdrop.
            if (hideBackTween != null) hideBackTween.Kill();
            hideBackTween = DOVirtual.DelayedCall(0.05f, () =>
            {
                var tempColor = PanelBack.GetComponent<Image>().color;
                tempColor.a = 0;
                PanelBack.SetActive(false);
                PanelBack.GetComponent<Image>().color = tempColor;
            });
        }
    }
}
