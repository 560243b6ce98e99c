/*
 * Shows queued lobby notifications one at a time: a panel slides in from a rest X while fading in,
 * holds, then slides back and fades out. The queue is shared through GameEnvironment and filled
 * elsewhere. New-notice events, remove-by-type events, each finished animation and the closing of
 * a battle result all lead to CheckNotificationsQueue. A non-null _notice marks a notification as
 * playing and makes further checks return early. The rest X comes from halfScreenWidth, which is
 * recomputed from the canvas size whenever the rect dimensions change.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class NotificationsManager : MonoBehaviour
{
    public Canvas canvasGui;
    public Transform PanelNotice;
    /// <summary>
    /// Also the busy flag: non-null from dequeue until the show sequence completes.
    /// </summary>
    NotificationData _notice; // основной контейнер уведомлений
    MainContextLobby _mainContext;
    private GameEnvironment _gameEnvironment;

    /// <summary>
    /// How far left the panel slides in; for a panel 400 wide, Start sets 395.
    /// </summary>
    float offsetX;
    public float SpeedNoteAnimation;
    public float TimeNoteAnimation;
    /// <summary>
    /// Zero until OnRectTransformDimensionsChange has run.
    /// </summary>
    float halfScreenWidth;

    /// <summary>
    /// Same instance as GameEnvironment.NotificationsQueue, so entries enqueued elsewhere appear
    /// here.
    /// </summary>
    private Queue<NotificationData> _notificationsQueue;
    Sequence _noticeShowSequence;

    private void Awake()
    {
        _gameEnvironment = MonoBehaviourSingleton<GameEnvironment>.Instance;
        _notificationsQueue = _gameEnvironment.NotificationsQueue;
    }

    private void Start()
    {
        _mainContext = LobbySceneManager.Instance.MainContext;

        offsetX = PanelNotice.GetComponent<RectTransform>().rect.width - 5;
        float y = PanelNotice.localPosition.y;
        PanelNotice.localPosition = new Vector3(SetHalfScreenX(), y, 0);


        _gameEnvironment.ActionAddNotice += CheckNotificationsQueue;
        _gameEnvironment.ActionRemoveNoticeForType += RemoveNotifications;
        // если был результат боя предзагрузки, то 
        // показ уведомлений откладывается до закрытия окна результата боя
        if (_gameEnvironment.LobbyModel.IsShowingBattleResult())
            _gameEnvironment.LobbyModel.ActionCloseBattleResult += OnCloseBattleResult;
        else
            CheckNotificationsQueue();
    }

    /// <summary>
    /// Kills an in-flight show and unsubscribes, touching GameEnvironment only if its instance
    /// still exists.
    /// </summary>
    private void OnDisable()
    {
        if (_noticeShowSequence != null)
        {
            _noticeShowSequence.Kill();
        }

        if (MonoBehaviourSingleton<GameEnvironment>.HasInstance)
        {
            _gameEnvironment.ActionAddNotice -= CheckNotificationsQueue;
            _gameEnvironment.ActionRemoveNoticeForType -= RemoveNotifications;

            if (_gameEnvironment.LobbyModel != null)
            {
                _gameEnvironment.LobbyModel.ActionCloseBattleResult -= OnCloseBattleResult;
            }
        }
    }

    /// <summary>
    /// Only returns the cached value; nothing is set.
    /// </summary>
    private float SetHalfScreenX()
    {
        return halfScreenWidth;
    }

    /// <summary>
    /// Queue has no removal, so the queue is rebuilt without that type, keeping order; the notice
    /// already playing is not in the queue and continues.
    /// </summary>
    void RemoveNotifications(TypeNotice TypeNotice)
    {
        var l = _notificationsQueue.ToList();
        l.RemoveAll(f => f.TypeNotice == TypeNotice);
        _notificationsQueue.Clear();
        foreach (var v in l) _notificationsQueue.Enqueue(v);
        CheckNotificationsQueue();
    }

    void ShowNotification()
    {
        float y = PanelNotice.localPosition.y;
        PanelNotice.localPosition = new Vector3(SetHalfScreenX(), y, 0);

        Sequence sequence = null;
        // Slide in and fade alpha 0 to 1 together over SpeedNoteAnimation, hold for
        // TimeNoteAnimation, then slide back and fade out; with 0.5 and 3 the whole show lasts 4
        // seconds.
        _noticeShowSequence = sequence = DOTween.Sequence().
             Append(PanelNotice.DOLocalMoveX(SetHalfScreenX() - offsetX, SpeedNoteAnimation, false)).
             Join(DOTween.To(() => 0f, (val) => _mainContext.ItemsNote[0].AlphaValue = val, 1f, SpeedNoteAnimation)).
             AppendInterval(TimeNoteAnimation).
             Append(PanelNotice.DOLocalMoveX(SetHalfScreenX(), SpeedNoteAnimation, false)).
             Join(DOTween.To(() => 1f, (val) => _mainContext.ItemsNote[0].AlphaValue = val, 0f, SpeedNoteAnimation))
             .SetAutoKill(true).
             OnComplete( () => 
            {
                // Must be cleared before the check, or it would return early and the queue would
                // stall.
                _notice = null;
                CheckNotificationsQueue(); // возможно в очереди есть еще, проверяем
            })
             .OnKill( () => 
            {
                // Kill also fires after completion because of SetAutoKill, so the field is nulled
                // in both paths unless a newer sequence already replaced it, and OnDisable never
                // kills a finished sequence.
                if (_noticeShowSequence == sequence)
                    _noticeShowSequence = null;
            });
        MonoBehaviourSingleton<SoundManager>.Instance.PlayRightNotificationStart();
    }

    void CheckNotificationsQueue()
    {
        Debug.LogFormat("UpdateQueueNotification. IsNotice: {0}. count: {1}", _notice != null, _notificationsQueue.Count);
        if (_notice != null) return;

        float y = PanelNotice.localPosition.y;
        PanelNotice.localPosition = new Vector3(SetHalfScreenX(), y, 0);
        // default(int) is 0, so this runs whenever any entry waits.
        if (_notificationsQueue.Count > default(int))
        {
            var notice = _notificationsQueue.Dequeue();
            // ItemsNote holds only the current notice, at index 0, which the alpha tweens write
            // to.
            _mainContext.ItemsNote.Clear();
            _notice = notice;
            _mainContext.ItemsNote.Add(new NoticeContextLobby());
            _mainContext.ItemsNote[0].SetParams(notice.TypeNotice, notice.TextNotice, notice.TextTitle);

            ShowNotification();
        }
    }

    void OnCloseBattleResult()
    {
        // One-shot: unsubscribes before showing queued notices.
        _gameEnvironment.LobbyModel.ActionCloseBattleResult -= OnCloseBattleResult;
        CheckNotificationsQueue();
    }


    void OnRectTransformDimensionsChange()
    {
        Rect rect = canvasGui.GetComponent<RectTransform>().rect;
        // Scales actual canvas height to reference height; reference 1080 over height 540 gives 2,
        // so width 960 yields 960.
        float factor = canvasGui.GetComponent<CanvasScaler>().referenceResolution.y / rect.height;
        halfScreenWidth = ((canvasGui.GetComponent<RectTransform>().rect.width * factor) * 0.5f);
    }
}
