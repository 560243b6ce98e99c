using UnityEngine;
using UnityEngine.UI;
#if UNITY_WEBGL && !UNITY_EDITOR
#endif

public class WebGLNativeInputField : InputField
{
    public string m_DialogTitle = "Input Text";
    public string m_DialogOkBtn = "OK";
    public string m_DialogCancelBtn = "Cancel";

    public enum EDialogType
    {
        PromptPopup,
        OverlayHtml,
    }
    public EDialogType m_DialogType = EDialogType.OverlayHtml;
}
