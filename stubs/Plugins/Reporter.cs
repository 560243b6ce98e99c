// Stand-in for Reporter (the in-game "Logs Viewer" asset): the singleton that the game shows or hides; the log itself goes to standard output.
using UnityEngine;

public class Reporter : MonoBehaviour
{
    public static Reporter Instance { get; private set; }

    private void Awake()
    {
        if (Instance && Instance != this) { Destroy(gameObject); return; }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    private void OnDestroy()
    {
        if (Instance == this) Instance = null;
    }
}
