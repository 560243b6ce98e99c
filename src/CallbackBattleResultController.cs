/*
 * Keeps Money and Points text setters and, on start, takes the battle result controller from the
 * lobby manager, stopping early if no manager instance exists.
 */
using Slash.Unity.DataBind.UI.Unity.Setters;
using UnityEngine;

public class CallbackBattleResultController : MonoBehaviour
{
    private BattleResultContextController _resultController;

    public TextTextSetter Money;
    public TextTextSetter Points;


    private void Start()
    {
        if (!LobbySceneManager.HasInstance)
            return;

        _resultController = LobbySceneManager.Instance.BattleResultContextController;
        if (_resultController == null)
            return;
    }

    private void OnEnable()
    {
    }
}
