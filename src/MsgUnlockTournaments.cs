using System;
using UnityEngine;
using UnityEngine.UI;

public class MsgUnlockTournamentsData
{
    public string titleText;
    public string infoText;
    public string descText;
    public string buttonContinueText;
    public Action agreeAction;
    public Action closeAction;
}

/// <summary>
/// Окно об открытии турниров
/// </summary>
public class MsgUnlockTournaments : MonoBehaviour {

    public int id;
    public Text TitleText;
    public Text InfoText;
    public Text DescText;
    public Text ButtonContinueText;

    // Хранение Callback`ов
    private Action _agreeAction;
    private Action _closeAction;
    // Ссылка на Зависимость ModaleWindowsController
    private static ModaleWindowsController _modaleWindowsController;

    // При вызове окна принимаем необходимые данные
    private void OnEnable()
    {
        // The optional button label is skipped when no text component is assigned.
        var window = (MsgUnlockTournamentsData)_modaleWindowsController.LastModaleWindow.window;
        _closeAction = window.closeAction;
        _agreeAction = window.agreeAction;
        TitleText.text = window.titleText;
        InfoText.text = window.infoText;
        DescText.text = window.descText;
        if (ButtonContinueText != null) ButtonContinueText.text = window.buttonContinueText;
    }

    #region Static
    // Вызов окна с обязательными навешиваниями callback`ов для аргументов agreeAction и closeAction
    public static void Open(string titleText, 
                            string infoText,
                            string descText, 
                            Action agreeAction, 
                            Action closeAction,
                            string textButton = "")
    {
        _modaleWindowsController = ModaleWindowsController.Instance;
        // Подготовка данных для поступления в контейнер ModaleWindowsController
        var window = new MsgUnlockTournamentsData()
        {
            titleText = titleText,
            infoText = infoText,
            descText = descText,
            buttonContinueText = string.IsNullOrEmpty(textButton)
                ? string.Format("{0}", Localization.IsKeyExist("TK_CONTINUE_NAME") ? Localization.CheckKey("TK_CONTINUE_NAME").ToUpper() : "CONTINUE")
                : textButton,
            agreeAction = agreeAction,
            closeAction = closeAction
        };
        _modaleWindowsController.AddWindow(window, TypeModaleWindow.UnlockTournaments, false, false);
    }
    #endregion

    #region Transition
    // Нажатие на кнопку "Yes"
    public void Button_Agree()
    {
        if (_agreeAction != null) _agreeAction();
        // Закрытие окна связаное с ModaleWindowsController
        _modaleWindowsController.Close();
    }

    // Нажатие на кнопку "No" или на крестик закрытие окна
    public void Button_Close()
    {
        if (_closeAction != null) _closeAction();
        // Закрытие окна связаное с ModaleWindowsController
        _modaleWindowsController.Close();
    }
    #endregion
}
