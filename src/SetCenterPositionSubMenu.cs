/*
 * Centers a horizontally scrolled tab strip on the chosen tab and keeps it from scrolling too far.
 * InitCenterPosition tweens the content so the tab is centered. When that tween ends, it shows the
 * arrows if there are more than three tabs and lets Update start checking. Update snaps the
 * content back to the first or last tab with a 0.5 s tween when it leaves its allowed span.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SetCenterPositionSubMenu : MonoBehaviour
{
    public Transform PanelContent;
    public ScrollRect scroll;

    public GameObject ArrowLeft;
    public GameObject ArrowRight;
    
    private const float ELEMENT_SIZE = 200;
    private const int ELEMENTS_FOR_SHOWARROWS = 3;
    private const int ELEMENTS_BORDERS = 2;
    private LobbySceneManager lobby;
    private MainContextLobby mainContext;
    private int countTab;
    private bool IsActive;
    private bool isInitedPosition = false;
    private float _maxLength;
    private float _currentLength;
    Tween returnPosition;

    private void Awake()
    {
        SetActiveArrows(false);
    }
    
    public void InitCenterPosition(int idTab, int countTabs)
    {
        countTab = countTabs;
        // The span is the tabs plus two extra element widths; for example, 5 tabs give (5+2)*200 =
        // 1400.
        _maxLength = ((countTabs + ELEMENTS_BORDERS) * ELEMENT_SIZE);
        // This is the offset that centers tab idTab. With 5 tabs, tab 0 gives 400, tab 2 gives 0
        // and tab 4 gives -400.
        float newPosition = ((countTab - 1f)/2 - idTab) * ELEMENT_SIZE;
        PanelContent.DOLocalMoveX(newPosition, 0.2f).OnComplete(() =>
        {
            if (countTab > ELEMENTS_FOR_SHOWARROWS)
            {
                SetActiveArrows(true);
            }
            else
            {
                SetActiveArrows(false);
            }
            // Update does nothing until this first centering tween has finished.
            isInitedPosition = true;
        });
    }

    private void SetActiveArrows(bool isActive)
    {
        if (ArrowLeft)
            ArrowLeft.SetActive(isActive);
        
        if (ArrowRight)
        ArrowRight.SetActive(isActive);
    }

    private void Update()
    {
        if (!isInitedPosition)
            return;
        // Shifts x so the allowed range becomes 0 to _maxLength. With 5 tabs, x above 700 or below
        // -700 counts as out of range.
        _currentLength = PanelContent.localPosition.x + _maxLength * 0.5f;
        if (_currentLength >= _maxLength)
        {
            // Halts the ScrollRect's inertia so it does not move the content against the return
            // tween.
            scroll.StopMovement();
            if (returnPosition != null)
            {
                returnPosition.Kill();
            }
            if (isInitedPosition)
            {
                // Cleared while the return tween runs so that Update starts only one; the tween's
                // completion sets it again.
                isInitedPosition = false;
                // Returns to the first tab's centered offset, which is 400 for 5 tabs.
                returnPosition = PanelContent.DOLocalMoveX((countTab - 1f) * 0.5f * ELEMENT_SIZE, 0.5f).OnComplete(() =>
                {
                    scroll.StopMovement();
                    isInitedPosition = true;
                });
            }
        }
        if (_currentLength <= 0)
        {
            scroll.StopMovement();
            if (returnPosition != null)
            {
                returnPosition.Kill();
            }
            if (isInitedPosition)
            {
                isInitedPosition = false;
                // Returns to the last tab's centered offset, which is -400 for 5 tabs.
                returnPosition = PanelContent.DOLocalMoveX(((countTab - 1f) * 0.5f - ((countTab - 1))) * ELEMENT_SIZE, 0.5f).OnComplete(() =>
                {
                    scroll.StopMovement();
                    isInitedPosition = true;
                });
            }
        }
    }
}
