/*
 * Appends each ping value reported by the network provider to the text the Text component held at
 * start; for example, "Ping: " and 42 give "Ping: 42".
 */
using UnityEngine;
using UnityEngine.UI;
using Object = System.Object;

public class PingCounter : MonoBehaviour
{
    private string defaultValueText;
    private Text text;

    void Start()
    {
        text = GetComponent<Text>();
        defaultValueText = text.text;
        MonoBehaviourSingleton<GameEnvironment>.Instance.NetProvider.ActionPing+=ShowPing;
    }

    private void ShowPing(int pingValue)
    {
        // Unity's bool check skips the update once the Text component has been destroyed.
        if (text)
        {
            text.text = defaultValueText +""+ pingValue;
        }
    }

    private void OnDestroy()
    {
    }
}
