using UnityEngine;

#if UNITY_WEBGL && !UNITY_EDITOR
#endif

public class WebNativeDialog
{
    public static string OpenNativeStringDialog(string title, string defaultValue)
    {
        return defaultValue;
    }

    /// <summary>
    /// Overlay Dialog - Html overlay
    /// </summary>
    /// <param name="title"> Title of dialog</param>
    /// <param name="defaultValue">Default value of dialog input field</param>
    /// <param name="okBtnText">Dialog OK btn text</param>
    public static void SetUpOverlayDialog(string title, string defaultValue, string okBtnText)
    {
    }

    public static bool IsOverlayDialogActive()
    {
        return false;
    }

    public static bool IsOverlayDialogCanceled()
    {
        return false;
    }

    public static string GetOverlayDialogValue()
    {
        return string.Empty;
    }
}
