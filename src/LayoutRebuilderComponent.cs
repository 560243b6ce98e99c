using UnityEngine;

/// <summary>
/// Компонент, который перестраивает расположение UI-элементов
/// </summary>
public class LayoutRebuilderComponent : MonoBehaviour
{
    /// <summary>
    /// Выполнить код в конце кадра
    /// </summary>
    public bool IsWaitForEndOfFrame = true;

    /// <summary>
    /// При включении перестроить расположение
    /// </summary>
    private void OnEnable()
    {
        RebuildLayouts();
    }

    public void ForceRebuild(bool isWaitForEndOfFrame = true)
    {
        // Unity cannot start a coroutine on an inactive object, so an inactive one is skipped.
        if (gameObject.activeInHierarchy)
        {
            RebuildLayouts(isWaitForEndOfFrame);
        }
    }

    /// <summary>
    /// Перестроить расположение
    /// </summary>
    /// <param name="isWaitForEndOfFrame">Выполнить код в конце кадра</param>
    private void RebuildLayouts(bool? isWaitForEndOfFrame = null)
    {
        var rect = GetComponent<RectTransform>();

        if (rect != null)
        {
            // Without an argument, as in OnEnable, the IsWaitForEndOfFrame field decides.
            // ForceRebuild always passes its own value.
            StartCoroutine(Utils.RebuildLayoutGroups(rect, !isWaitForEndOfFrame.HasValue ? IsWaitForEndOfFrame : isWaitForEndOfFrame.Value));
        }
        else
        {
            Debug.LogErrorFormat("LayoutRebuilderComponent. Trying to rebuild non-RectTransform object! name:  {0}", name);
        }
    }
}
