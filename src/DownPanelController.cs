/*
 * Controls the five buttons of a bottom panel, greying them out or restoring them either one at a
 * time by DownPanelButtonType or all together. Awake builds a list that the all-buttons methods
 * use. Disabling switches a button to sprite-swap transition with DisableSprite as its disabled
 * image, fades its Image to alpha 0.1 and tells its ButtonController. Enabling reverses this: it
 * uses EnableStartSprite for the in-battle button and EnableDefaultSprite for the others, then
 * switches back to colour tint. Separate methods start or stop blink highlighting and the child
 * attention effect on the weapon, equipment and in-battle buttons.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DownPanelController : MonoBehaviour
{
	public Sprite DisableSprite;
	public Sprite EnableStartSprite;
	public Sprite EnableDefaultSprite;
	public Button MyProfileButton;
	public Button WeaponButton;
	public Button InBattleButton;
	public Button EquipmentButton;
	public Button SquadButton;

	/// <summary>
	/// Filled in a fixed order in Awake; DeactivateAllButton and ActivateAllButton iterate it, so
	/// both act on nothing if called before Awake.
	/// </summary>
	private List<Button> _buttonsList = new List<Button>();

	void Awake()
	{
		InitButtonList();
	}

	private void InitButtonList()
	{
		// Cleared first so a repeated call does not add each button twice.
		_buttonsList.Clear();
		_buttonsList.Add(MyProfileButton);
		_buttonsList.Add(WeaponButton);
		_buttonsList.Add(InBattleButton);
		_buttonsList.Add(EquipmentButton);
		_buttonsList.Add(SquadButton);
	}

	public void DeactivateAllButton()
	{
		foreach (Button exceptionButton in _buttonsList)
		{
			DisableButtonWithInterlance(exceptionButton);
		}
	}

	public void ActivateAllButton()
	{
		foreach (Button exceptionButton in _buttonsList)
		{
			EnableButtonWithInterlance(exceptionButton);
		}
	}

	public void ActivateAllButtonAfterTutorial()
	{
		// Same result as ActivateAllButton, but looks each button up by type instead of relying on
		// the list filled in Awake.
		EnableButton(DownPanelButtonType.MY_PROFILE);
		EnableButton(DownPanelButtonType.IN_BATTLE);
		EnableButton(DownPanelButtonType.WEAPON);
		EnableButton(DownPanelButtonType.EQUIPMENT);
		EnableButton(DownPanelButtonType.SQUAD);
	}

	public void DisableButton(DownPanelButtonType buttonType)
	{
		DisableButtonWithInterlance(GetButtonByType(buttonType));
	}

	public void EnableButton(DownPanelButtonType buttonType)
	{
		EnableButtonWithInterlance(GetButtonByType(buttonType));
	}

	public void DiactivateArrowWeaponButton()
	{
		WeaponButton.GetComponentInChildren<UIAttentionEffectComponent>(true).SetEffectActive(false);
	}

	public void ActivateBlinkWeaponButton()
	{
		WeaponButton.GetComponent<ButtonController>().BlinkHighlightingUntilClick();
		WeaponButton.GetComponentInChildren<UIAttentionEffectComponent>(true).SetEffectActive(true);
	}

	public void ActivateBlinkEquipmentButton()
	{
		EquipmentButton.GetComponent<ButtonController>().BlinkHighlightingUntilClick();
		EquipmentButton.GetComponentInChildren<UIAttentionEffectComponent>(true).SetEffectActive(true);
	}

	public void SetActiveBlinkInBattleButton(bool isActive = true)
	{
		if (isActive)
		{
			InBattleButton.GetComponent<ButtonController>().BlinkHighlightingUntilClick();
			InBattleButton.GetComponentInChildren<UIAttentionEffectComponent>(true).SetEffectActive(true);
		}
		else
		{
			// This branch is the only place here that stops blinking as well as the attention
			// effect.
			InBattleButton.GetComponent<ButtonController>().StopHighlightBlinking();
			InBattleButton.GetComponentInChildren<UIAttentionEffectComponent>(true).SetEffectActive(false);
		}
	}

	private void DisableButtonWithInterlance(Button button)
	{
		button.transition = Selectable.Transition.SpriteSwap;
		// The new SpriteState sets only disabledSprite, so any highlighted, pressed or selected
		// sprites previously on the button are cleared.
		SpriteState disabledSpriteState = new SpriteState
		{
			disabledSprite = DisableSprite
		};
		button.spriteState = disabledSpriteState;
		button.interactable = false;

		Image buttonSprite = button.transform.GetComponent<Image>();
		if (buttonSprite != null && buttonSprite.enabled)
		{
			buttonSprite.color = Color.white;
			buttonSprite.SetAlpha(0.1f);
		}
		ButtonController buttonController = button.GetComponent<ButtonController>();
		if (buttonController != null)
		{
			buttonController.SetActiveButton(false);
		}
	}

	private void EnableButtonWithInterlance(Button button)
	{
		Image buttonSprite = button.transform.GetComponent<Image>();
		if (buttonSprite != null && buttonSprite.enabled)
		{
			if(button != InBattleButton) buttonSprite.sprite = EnableDefaultSprite;
			else buttonSprite.sprite = EnableStartSprite;
			buttonSprite.color = Color.white;
			buttonSprite.SetAlpha(1);
		}
		button.interactable = true;
		// Going back to ColorTint means the disabled sprite swap set on disable no longer applies.
		button.transition = Selectable.Transition.ColorTint;

		ButtonController buttonController = button.GetComponent<ButtonController>();
		if (buttonController != null)
		{
			buttonController.SetActiveButton(true);
		}
	}

	public Button GetButtonByType(DownPanelButtonType buttonType)
	{
		// Stays null when no case matches the given value.
		Button selectedButton = null;

		switch (buttonType)
		{
			case DownPanelButtonType.EQUIPMENT:
				selectedButton = EquipmentButton;
				break;
			case DownPanelButtonType.IN_BATTLE:
				selectedButton = InBattleButton;
				break;
			case DownPanelButtonType.MY_PROFILE:
				selectedButton = MyProfileButton;
				break;
			case DownPanelButtonType.SQUAD:
				selectedButton = SquadButton;
				break;
			case DownPanelButtonType.WEAPON:
				selectedButton = WeaponButton;
				break;
		}

		return selectedButton;
	}
}
