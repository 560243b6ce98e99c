/*
 * Turns touch drags into zoom adjustments while the weapon is zoomed with a single-shot type. When
 * such a drag begins, it disables DragRecognizer and raises OnBeginDragAction. Ending the drag, or
 * the zoom closing mid-drag, re-enables the recognizer and raises OnEndDragAction. Other
 * components read the latest drag delta and the vertical offset from the press point.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class TouchDragZone : MonoBehaviour,
    IDragHandler,
    IBeginDragHandler,
    IEndDragHandler
{
    #region Variables

    public DragRecognizer DragRecognizer;

    private bool _dragging;

    public System.Action<PointerEventData> OnBeginDragAction;
    public System.Action<PointerEventData> OnEndDragAction;

    /// <summary>
    /// Last per-event drag delta; readers see the same value until the next drag event or
    /// SetZeroDeltaMove.
    /// </summary>
    private Vector2 deltaMove = new Vector2();
    /// <summary>
    /// Vertical distance from the press point: pressed at y 200 and now at 260 gives 60.
    /// </summary>
    private float offsetY = 0f;

    private IWeaponModel _weaponModel;

    #endregion

    void Start()
    {
        _weaponModel = GameEnvironment.Instance.BattleModel.PlayerModel.WeaponModel;

        // Without a recognizer the zoom-close subscription is skipped, so OnZoomDisabled never
        // forces a drag to end.
        if (DragRecognizer == null)
        {
            Debug.LogErrorFormat("TouchDragZone. DragRecognizer == null.");
            return;
        }

        _weaponModel.ActionCloseZoom += OnZoomDisabled;
    }

    #region Dragging

    /// <summary>
    /// Dragged value.
    /// </summary>
    /// <returns><c>True</c> if dragging is active; otherwise <c>false</c>.</returns>
    public bool Dragging()
    {
        return _dragging;
    }

    /// <summary>
    /// Get drag offset
    /// </summary>
    /// <returns>Delta Move value.</returns>
    public Vector2 GetDeltaMove()
    {
        return deltaMove;
    }

    /// <summary>
    /// Get drag offset y from start position
    /// </summary>
    /// <returns>Delta Move value.</returns>
    public float GetDeltaYFromStartPosition()
    {
        return offsetY;
    }

    /// <summary>
    /// Set zero delta value
    /// </summary>
    public void SetZeroDeltaMove()
    {
        deltaMove = Vector2.zero;
    }

    /// <summary>
    /// IDragHandler realization: get delta drag on device.
    /// </summary>
    /// <param name="eventData">Event data from system.</param>
    public void OnDrag(PointerEventData eventData)
    {
        // Drags count only while zoomed with a single-shot weapon, and each delta is also
        // forwarded to the weapon model's zoom value.
        if (_weaponModel.IsZoomActive() && _weaponModel.GetShootType() == WeaponShootType.Single)
        {
            deltaMove = eventData.delta;
            offsetY = eventData.position.y - eventData.pressPosition.y;
            GameEnvironment.Instance.BattleModel.PlayerModel.WeaponModel.ChangeZoomValue(deltaMove);
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (_weaponModel.IsZoomActive() && _weaponModel.GetShootType() == WeaponShootType.Single)
        {
            _dragging = true;
            DragRecognizer.enabled = false;
            if (OnBeginDragAction != null)
            {
                OnBeginDragAction(eventData);
            }
        }
    }

    /// <summary>
    /// IEndDragHandler realization.
    /// </summary>
    /// <param name="eventData">Event data from system.</param>
    public void OnEndDrag(PointerEventData eventData)
    {
        DisableDragging(eventData);
    }

    private void DisableDragging(PointerEventData eventData = null, bool isForceDisable = false)
    {
        // The forced path lets OnZoomDisabled end a drag after zoom has already closed, and
        // OnEndDragAction then receives null. The shoot type must still be Single for the
        // recognizer to be re-enabled.
        if (_weaponModel.IsZoomActive() || isForceDisable)
        {
            if (_weaponModel.GetShootType() == WeaponShootType.Single)
            {
                _dragging = false;
                DragRecognizer.enabled = true;
                if (OnEndDragAction != null)
                {
                    OnEndDragAction(eventData);
                }
            }
        }
    }

    #endregion

    private void OnZoomDisabled()
    {
        if (_dragging)
        {
            DisableDragging(null, true);
        }
    }

    private void OnDestroy()
    {
        if (GameEnvironment.HasInstance)
        {
            // Removing the handler is harmless even when Start returned before subscribing.
            GameEnvironment.Instance.BattleModel.PlayerModel.WeaponModel.ActionCloseZoom -= OnZoomDisabled;
        }
    }
}
