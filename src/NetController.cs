using UnityEngine;

/// <summary>
/// Marks a run that goes through the game server. It sits in the "Start" scene and survives every
/// scene load, so Instance is set from the first frame of the Start scene (before GameEnvironment
/// is created and BattleModel subscribes to the server's room events) until the application ends.
/// A lobby, tutorial or battle scene opened directly, without the Start scene, has no
/// NetController: Instance is null there and those scenes run on their own, without the server.
/// </summary>
public class NetController : MonoBehaviour
{
    public static NetController Instance { get; private set; }

    private void Awake()
    {
        // A second copy (the Start scene loaded again) removes itself and the first one stays.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }
}
