/// <summary>
/// Stores the next scene request in static fields and opens the "Loading" scene, which reads those
/// fields. "level_2" is always loaded as a non-bundle scene. When the active scene is not "Start",
/// Loading is added on top of it so it can fade in; otherwise Loading replaces the current scene.
/// The passed callback, possibly null, replaces SuccesAction.
/// </summary>
public class LoadingScene
{
	public static string NewLoadedScene = null;
	public static System.Action SuccesAction = () => { };
	public static bool IsBundleScene = false;
    public static bool IsShowFade = false;

	public static void LoadScene(string newSceneName, bool isBundle = false, System.Action succes = null)
	{
        if (newSceneName == "level_2")
        {
            isBundle = false;
        }
        
        UnityEngine.Debug.Log("LoadScene scene = " + newSceneName +"; isBundle = "+ isBundle);
        
        IsShowFade = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "Start";

        SuccesAction = succes;
		IsBundleScene = isBundle;
		NewLoadedScene = newSceneName;

        if (IsShowFade)
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene("Loading", UnityEngine.SceneManagement.LoadSceneMode.Additive);
        }
        else
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene("Loading");
        }
	}   
}
