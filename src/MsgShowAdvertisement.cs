using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Data passed from Open to OnEnable through the controller's window queue.
/// </summary>
public class MsgShowAdvertisemenentData
{
    public string Cache_TitleText;
    public string Cache_InfoText;
    public int Cache_RewardGoldCount;
    public Action agreeAction;
    public Action closeAction;
}

/// <summary>
/// Скрипт для окна разрещения/запрещения
/// </summary>
public class MsgShowAdvertisement : MonoBehaviour {

    public Text TitleText;
    public Text InfoText;
    public Text RewardGoldText;

    // Хранение Callback`ов
    private Action agreeAction;
    private Action closeAction;
    // Ссылка на Зависимость ModaleWindowsController
    private static ModaleWindowsController _modaleWindowsController;

    // При вызове окна принимаем необходимые данные
    private void OnEnable()
    {
        // The cast assumes that the newest window in the controller belongs to this type. If
        // another type is on top, the cast throws.
        var window = (MsgShowAdvertisemenentData)_modaleWindowsController.LastModaleWindow.window;
        closeAction = window.closeAction;
        agreeAction = window.agreeAction;
        TitleText.text = window.Cache_TitleText;
        InfoText.text = window.Cache_InfoText;
        // The reward is shown through Utils.SweetMoney rather than as the raw number.
        RewardGoldText.text = string.Format("{0}", Utils.SweetMoney(window.Cache_RewardGoldCount));
    }

    #region Static
    // Вызов окна без обязательных навешиваний callback`ов
    public static void Open(  string       titleText, 
                              string       infoText, 
                              int          rewardGoldCount,
                              Action       agreeAction, 
                              Action       closeAction)
    {
        _modaleWindowsController = ModaleWindowsController.Instance;
        // Подготовка данных для поступления в контейнер ModaleWindowsController
        var window = new MsgShowAdvertisemenentData()
        {
            Cache_TitleText = titleText,
            Cache_InfoText = infoText,
            Cache_RewardGoldCount = rewardGoldCount,
            agreeAction = agreeAction,
            closeAction = closeAction
        };
        // Unlike the subscription reward windows, this one passes false as the third argument.
        _modaleWindowsController.AddWindow(window, TypeModaleWindow.ShowAdvertisement, false, false);
    }
    #endregion

    #region Transition
    // Нажатие на кнопку "Yes"
    public void Button_Agree()
    {
        // Both buttons run their callback first and then close through the controller.
        if (agreeAction != null) agreeAction();
        // Закрытие окна связаное с ModaleWindowsController
        _modaleWindowsController.Close();
    }

    // Нажатие на кнопку "No" или на крестик закрытие окна
    public void Button_Close()
    {
        if (closeAction != null) closeAction();
        // Закрытие окна связаное с ModaleWindowsController
        _modaleWindowsController.Close();
    }
    #endregion
}
