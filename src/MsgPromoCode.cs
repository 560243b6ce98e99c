/*
 * Popup that asks for a promo code and passes a non-empty entry to the caller's callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MsgPromoCode : ModaleWindow
{
	public InputField InputFieldPromoCode;

	private Action<string> promoCodeAction;
	
	public static void Open(Action<string> _promoCodeAction)
	{
		// Loads the popup through MessageBox and then stores the callback.
		MsgPromoCode popup = MessageBox.Instance.Load<MsgPromoCode>();
		popup.Init(_promoCodeAction);
	}

	private void Init(Action<string> _promoCodeAction)
	{
		promoCodeAction = _promoCodeAction;
	}

	public void PromoCode()
	{
		Debug.Log("PromoCode = " + InputFieldPromoCode.text);
		// Empty input turns the placeholder red and leaves the window open. With no callback set,
		// nothing happens.
		if (!string.IsNullOrEmpty(InputFieldPromoCode.text))
		{
			if (promoCodeAction != null)
			{
				Debug.Log("Normal");
				promoCodeAction(InputFieldPromoCode.text);
				Close();
			}
		}
		else
		{
			InputFieldPromoCode.placeholder.color = Color.red;
		}
	}
}
