/*
 * Moves the lobby's 3D weapon and armor targets between preset poses using DOTween sequences. Each
 * AnimationsData entry supplies the Shop, Show, Statistic and Camuflage transforms for one item.
 * SetPositionTarget3D snaps a target to the active item's shop pose and runs whenever
 * ActionEndFillingListAnimationsData fires. A first swipe slides the target from its pose plus a
 * screen-derived offset, after which the scene manager shows the model. A second swipe tweens back
 * to the pose and reports the end only if that item is still on top of the scene manager's swipe
 * stack. Every animation shares WeaponSwipeSequence, so starting one kills any that is running.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class LobbyAnimationsManager : MonoBehaviour
{
	/// <summary>
	/// Awake replaces whatever the inspector held with an empty list, so entries must be added
	/// after Awake. Weapon entries are matched on id against the active weapon's weaponId.
	/// </summary>
	public List<AnimationsData> animationsData;

	public List<AnimationsData> animationsArmorData;

	public List<RectTransform> WeaponLinesUpgrade;

	public List<RectTransform> ArmorLinesUpgrade;

	/// <summary>
	/// Starts as an empty delegate, so Invoke works even with no subscribers. The bool is passed
	/// straight to SetPositionTarget3D as isArmor.
	/// </summary>
	public Action<bool> ActionEndFillingListAnimationsData = delegate { };

	/// <summary>
	/// A single sequence is shared by weapon swipes, armor swipes and ChangeView. Each of them
	/// kills the active one before building its own, so only one lobby item animation runs at a
	/// time.
	/// </summary>
	public Sequence WeaponSwipeSequence;

	private LobbySceneManager lobbySceneManager;

	[Header("Core")]
	public Transform TargetGun;

	public Transform TargetArmor;

	/// <summary>
	/// Places TargetGun or TargetArmor exactly on the Shop transform of the equipped item. When
	/// nothing is equipped it uses the first list entry, so the matching list needs at least one
	/// entry.
	/// </summary>
	public void SetPositionTarget3D(bool isArmor)
	{
		var gun = MonoBehaviourSingleton<GameEnvironment>.Instance.Weapon.GetActiveWeapon();
		var armor = MonoBehaviourSingleton<GameEnvironment>.Instance.Armory.GetActiveArmory();

		if (!isArmor) {
			Transform gunTransform;
			if (gun != null) {
				var rt = animationsData.Find(f => f.id == gun.weaponId);
				gunTransform = rt.Shop;
			} else {
				gunTransform = animationsData[0].Shop;
			}

			TargetGun.position = gunTransform.position;
			TargetGun.rotation = gunTransform.rotation;
		} else {
			Transform armorTransform;

			if (armor != null) {
				var rt = animationsArmorData.Find(f => f.id == armor.armorId);
				armorTransform = rt.Shop;
			} else {
				armorTransform = animationsArmorData[0].Shop;
			}

			TargetArmor.position = armorTransform.position;
			TargetArmor.rotation = armorTransform.rotation;
		}
	}

	private void Awake()
	{
		animationsData = new List<AnimationsData>();
		animationsArmorData = new List<AnimationsData>();
		// Subscribed here and removed in OnDestroy, so list-filling notifications stop reaching a
		// destroyed manager.
		ActionEndFillingListAnimationsData+=SetPositionTarget3D;
	}

	private void Start()
	{
		// When no LobbySceneManager exists, lobbySceneManager stays null, and every swipe and view
		// method would fail on first use.
		if (LobbySceneManager.HasInstance)
		{
			lobbySceneManager = LobbySceneManager.Instance;
		}
	}

	private void OnDestroy()
	{
		ActionEndFillingListAnimationsData-=SetPositionTarget3D;
	}

	private void SetLineUp(List<RectTransform> upgradeLines, int number, Vector2 vectorPos)
	{
		Vector3 scaleCanvasGui = lobbySceneManager.CanvasGui.transform.localScale;
		float width = scaleCanvasGui.x;
		float height = scaleCanvasGui.y;

		float dx = (vectorPos.x- upgradeLines[number].transform.position.x) * width;
		float dy = (vectorPos.y- upgradeLines[number].transform.position.y) * height;
		float lineLength = (float)Math.Sqrt(dx * dx + dy * dy);

		float Angle = Mathf.Atan2(dx,dy)*Mathf.Rad2Deg;
		Angle = Angle + (Angle >= 0 ? -90 : 90) + (upgradeLines[number].transform.parent.localRotation.x >= 1 && dx > 0 ? 180 : 0) ;
		upgradeLines[number].sizeDelta = new Vector2(lineLength, 6);
		upgradeLines[number].localRotation = Quaternion.AngleAxis(Angle, Vector3.forward);
	}

	/// <summary>
	/// Converts a world position to screen pixels, adds the full screen size to it, then converts
	/// the result to viewport units. Example: on a 1920x1080 screen, an object at pixel (960,540)
	/// becomes (2880,1620), which gives viewport (1.5,1.5). The depth passes through unchanged.
	/// </summary>
	private Vector3 offsetLocalVector3(Vector3 positionObject)
	{
		Camera cameraMainLobby = lobbySceneManager.Camera3D;
		Vector3 camPosition = cameraMainLobby.WorldToScreenPoint(positionObject);
		Vector3 screenOffset = new Vector3(-Screen.width, -Screen.height, 0);
		Vector3 localOffsetVector3 = cameraMainLobby.ScreenToViewportPoint(camPosition - screenOffset);

		return localOffsetVector3;
	}

	public void SwipeWeaponFirst(AnimationsData firstWeapon, float timeAnim, FingerGestures.SwipeDirection direction)
	{
		if (firstWeapon == null)
		{
			Debug.LogError("Weapon for animation not found ");
			return;
		}

		if (!lobbySceneManager.IsCanFirstSwipeWeapon)
		{
			return;
		}

		// Vertical swipes run 1.5 times longer, so a 0.4 s request plays for 0.6 s.
		if (direction == FingerGestures.SwipeDirection.Down || direction == FingerGestures.SwipeDirection.Up)
		{
			timeAnim *= 1.5f;
		}

		// Cleared to block a second first-swipe while this one runs. It is set back to true on
		// completion, on kill, or when no pose is found below.
		lobbySceneManager.IsCanFirstSwipeWeapon = false;

		// The vertical offset is half of the viewport y, while swipeArmorFirst uses the full y.
		// Example: viewport (1.5,1.5) gives offsetY 0.75 for an Up swipe, and offsetX -1.5 for a
		// Left swipe.
		Vector3 positionGOwithLocalPosition3D = offsetLocalVector3(firstWeapon.Shop.position);
		float offsetX = offsetVector(direction, positionGOwithLocalPosition3D.x, positionGOwithLocalPosition3D.y / 2).x;
		float offsetY = offsetVector(direction, positionGOwithLocalPosition3D.x, positionGOwithLocalPosition3D.y / 2).y;

		Transform firstWeaponPosition = null;

		// The poses are checked in order shop, own statistics, other player's statistics; a later
		// match overrides an earlier one. With none of them open the swipe ends with an error, and
		// the first-swipe flag is set back to true.
		if (lobbySceneManager.MainContext.WeaponContextLobby.IsShow)
		{
			firstWeaponPosition = firstWeapon.Shop;
			TargetGun.localPosition = firstWeaponPosition.localPosition;
			TargetGun.localRotation = firstWeaponPosition.localRotation;
		}

		if (lobbySceneManager.MainContext.StatisticPlayerContextLobby.IsShow &&
		    lobbySceneManager.MainContext.StatisticPlayerContextLobby.IsWeaponStatisticShow)
		{
			firstWeaponPosition = firstWeapon.Statistic;
			TargetGun.localPosition = firstWeaponPosition.localPosition;
			TargetGun.localRotation = firstWeaponPosition.localRotation;
		}

		if (lobbySceneManager.MainContext.StatitsticAnotherPlayerContextLobby.IsShow &&
		    lobbySceneManager.MainContext.StatitsticAnotherPlayerContextLobby.IsWeaponStatisticShow)
		{
			firstWeaponPosition = firstWeapon.Statistic;
			TargetGun.localPosition = firstWeaponPosition.localPosition;
			TargetGun.localRotation = firstWeaponPosition.localRotation;
		}

		if (firstWeaponPosition == null)
		{
			Debug.LogErrorFormat("swipeWeaponFirst. firstWeaponPosition == null!");
			lobbySceneManager.IsCanFirstSwipeWeapon = true;
			return;
		}

		// The tween destination is the chosen pose shifted by the swipe offset. This same value is
		// later passed to ShowGunModel3d.
		Vector3 localPositionTransform = new Vector3(firstWeaponPosition.localPosition.x + offsetX,
			firstWeaponPosition.localPosition.y + offsetY, firstWeaponPosition.localPosition.x + 2);

		if (WeaponSwipeSequence != null && WeaponSwipeSequence.IsActive())
		{
			WeaponSwipeSequence.Kill();
		}
		
		//Show weapon
		WeaponSwipeSequence = DOTween.Sequence()
			.AppendCallback(() =>
			{
				// Runs at the very start of the sequence, sending false before any movement
				// begins.
				lobbySceneManager.ActionEndAnimationsGun.Invoke(false);
			})
			.Append(TargetGun.DOLocalMove(localPositionTransform, timeAnim))
			.Join(TargetGun.DOLocalRotate(firstWeaponPosition.localRotation.eulerAngles, timeAnim))
			.OnComplete(() =>
			{
				// The model is shown only after both the move and the rotation finish. A killed
				// sequence skips this and only restores the flag.
				lobbySceneManager.ShowGunModel3d(firstWeapon.id, localPositionTransform);
				lobbySceneManager.IsCanFirstSwipeWeapon = true;
			})
			.OnKill(() =>
			{
				lobbySceneManager.IsCanFirstSwipeWeapon = true;
			});
	}

	/// <summary>
	/// Unlike SwipeWeaponFirst, this does not check IsCanFirstSwipeWeapon, so it can always
	/// interrupt the current sequence.
	/// </summary>
	public void SwipeWeaponSecond(AnimationsData secondWeapon, float timeAnim)
	{
		if (secondWeapon == null)
		{
			Debug.LogError("Weapon for animation second not found ");
			return;
		}

		if (WeaponSwipeSequence != null && WeaponSwipeSequence.IsActive())
		{
			WeaponSwipeSequence.Kill();
		}
		
		WeaponSwipeSequence = DOTween.Sequence();

		Transform secondWeaponPosition = null;

		if (lobbySceneManager.MainContext.WeaponContextLobby.IsShow)
		{
			secondWeaponPosition = secondWeapon.Shop;
		}

		if (lobbySceneManager.MainContext.StatisticPlayerContextLobby.IsShow &&
		    lobbySceneManager.MainContext.StatisticPlayerContextLobby.IsWeaponStatisticShow)
		{
			secondWeaponPosition = secondWeapon.Statistic;
		}

		if (lobbySceneManager.MainContext.StatitsticAnotherPlayerContextLobby.IsShow &&
		    lobbySceneManager.MainContext.StatitsticAnotherPlayerContextLobby.IsWeaponStatisticShow)
		{
			secondWeaponPosition = secondWeapon.Statistic;
		}

		// With no weapon or statistic panel showing, the method returns and leaves an empty
		// sequence in the field.
		if (secondWeaponPosition == null)
		{
			return;
		}

		
		//Hide & Show weapon
		WeaponSwipeSequence
			.Append(TargetGun.DOLocalRotate(secondWeaponPosition.localRotation.eulerAngles, timeAnim))
			.Join(TargetGun.DOLocalMove(secondWeaponPosition.localPosition, timeAnim))
			.AppendInterval(.3F)
			.OnComplete(() =>
			{
				// Completion is reported only when this weapon is still on top of
				// StackSwipeWeapon. Sequences for swipes that were superseded, or that finish with
				// an empty stack, stay silent.
				if (lobbySceneManager.StackSwipeWeapon.Count > 0 && secondWeapon.id == lobbySceneManager.StackSwipeWeapon.Peek())
				{
					lobbySceneManager.ActionEndAnimationsGun.Invoke(true);
				}
			});
	}

	//Swipe armor
	public void swipeArmorFirst(AnimationsData firstArmor, float timeAnim, FingerGestures.SwipeDirection direction)
	{
		// There is no null check here, so a null firstArmor fails when its Shop pose is read.
		if (!lobbySceneManager.IsCanFirstSwipeArmor)
		{
			return;
		}

		lobbySceneManager.IsCanFirstSwipeArmor = false;

		Vector3 positionGOwithLocalPosition3D = offsetLocalVector3(firstArmor.Shop.position);
		float OffsetX = offsetVector(direction, positionGOwithLocalPosition3D.x, positionGOwithLocalPosition3D.y).x;
		float offsetY = offsetVector(direction, positionGOwithLocalPosition3D.x, positionGOwithLocalPosition3D.y).y;

		if (WeaponSwipeSequence != null && WeaponSwipeSequence.IsActive())
		{
			WeaponSwipeSequence.Kill();
		}

		WeaponSwipeSequence = DOTween.Sequence();
		// The armor is snapped to its shop pose before the tween, so it always starts from the
		// same pose whatever its current state.
		TargetArmor.localPosition = firstArmor.Shop.localPosition;
		TargetArmor.localRotation = firstArmor.Shop.localRotation;

		Vector3 localPositionTransform = new Vector3(firstArmor.Shop.localPosition.x + OffsetX,
			firstArmor.Shop.localPosition.y + offsetY,
			firstArmor.Shop.localPosition.x + 2);

		//Show armor
		WeaponSwipeSequence.AppendCallback(() => { lobbySceneManager.ActionEndAnimationsArmor.Invoke(false); })
			.Append(
				TargetArmor.DOLocalRotate(firstArmor.Shop.localRotation.eulerAngles, timeAnim)
			)
			.Join(
				TargetArmor.DOLocalMove(localPositionTransform, timeAnim)
			)
			.OnComplete(() =>
			{
				lobbySceneManager.ShowArmorModel3d(firstArmor.id, localPositionTransform);
				lobbySceneManager.IsCanFirstSwipeArmor = true;
			})
			.OnKill(() => { lobbySceneManager.IsCanFirstSwipeArmor = true; });
	}

	//Swipe armor
	public void swipeArmorSecond(AnimationsData secondArmor, float timeAnim)
	{
		// This always returns to the Shop pose; unlike the weapon version, it ignores the
		// statistic panels.
		Debug.LogFormat("swipeArmorSecond = {0}; {1}", secondArmor.id, timeAnim);

		if (WeaponSwipeSequence != null && WeaponSwipeSequence.IsActive())
		{
			WeaponSwipeSequence.Kill();
		}

		WeaponSwipeSequence = DOTween.Sequence();

		WeaponSwipeSequence
			//Hide && show Armor
			.Append(
				TargetArmor.DOLocalRotate(secondArmor.Shop.localRotation.eulerAngles, timeAnim)
			)
			.Join(
				TargetArmor.DOLocalMove(secondArmor.Shop.localPosition, timeAnim)
			)
			.AppendInterval(.3F)
			.OnComplete(() =>
			{
				// Follows the same stack rule as SwipeWeaponSecond, applied to StackSwipeArmor.
				if (lobbySceneManager.StackSwipeArmor.Count > 0 && secondArmor.id == lobbySceneManager.StackSwipeArmor.Peek())
				{
					lobbySceneManager.ActionEndAnimationsArmor.Invoke(true);
				}
			});
	}

	/// <summary>
	/// Up and Down use only the y value, with Down negated; Left and Right use only the x value,
	/// with Left negated. Any other direction yields the zero vector.
	/// </summary>
	private Vector2 offsetVector(FingerGestures.SwipeDirection direction, float offsetX, float offsetY)
	{
		Vector2 vectorOffset;
		vectorOffset = new Vector2();

		if (direction == FingerGestures.SwipeDirection.Up)
		{
			vectorOffset = new Vector2(0, offsetY);
		}

		if (direction == FingerGestures.SwipeDirection.Down)
		{
			vectorOffset = new Vector2(0, -offsetY);
		}

		if (direction == FingerGestures.SwipeDirection.Left)
		{
			vectorOffset = new Vector2(-offsetX, 0);
		}

		if (direction == FingerGestures.SwipeDirection.Right)
		{
			vectorOffset = new Vector2(offsetX, 0);
		}

		return vectorOffset;
	}

	private void SetPositionOutsideScreen(AnimationsData firstWeapon, float offsetX, float offsetY,
		Transform TargetObject)
	{
		TargetObject.localPosition = new Vector3(firstWeapon.Shop.localPosition.x - offsetX,
			firstWeapon.Shop.localPosition.y - offsetY, firstWeapon.Shop.localPosition.x + 2);
		TargetObject.localRotation = new Quaternion(firstWeapon.Shop.localRotation.x, firstWeapon.Shop.localRotation.y,
			firstWeapon.Shop.localRotation.z, firstWeapon.Shop.localRotation.w);
	}


	/// <summary>
	/// Nothing happens when animObject is null. Only the position is snapped to the first pose;
	/// rotation and scale tween from wherever the object currently is.
	/// </summary>
	public void ChangeView(AnimationsData animObject, StateAnimationsWeapon firstState, StateAnimationsWeapon secondState, float timeAnim,
		Transform TargetObject)
	{
		if (animObject != null)
		{
			// When firstState is current, this returns TargetObject itself, so the snap to the
			// first pose has no effect.
			Transform firstTransform = ChooseTransform(animObject, firstState, TargetObject);
			Transform secondTransform = ChooseTransform(animObject, secondState, TargetObject);
			TargetObject.localPosition = firstTransform.localPosition;

			if (WeaponSwipeSequence != null && WeaponSwipeSequence.IsActive())
			{
				WeaponSwipeSequence.Kill();
			}

			WeaponSwipeSequence = DOTween.Sequence();
			
			
			WeaponSwipeSequence
				.AppendCallback(()=>SendActionEndAnimation(secondState, false))
				.Append(TargetObject.DOLocalRotate(secondTransform.localRotation.eulerAngles, timeAnim))
				.Join(TargetObject.DOScale(secondTransform.localScale, timeAnim))
				.Join(TargetObject.DOLocalMove(secondTransform.localPosition, timeAnim))
				.OnComplete(() =>
				{
					SendActionEndAnimation(secondState, true);
				});
		}
	}

	/// <summary>
	/// The gun and armor listeners are each skipped while their controller reports camouflage as
	/// shown. The end notification (true) is sent only when the target state is not show, so
	/// arriving at the show pose never reports completion.
	/// </summary>
	private void SendActionEndAnimation(StateAnimationsWeapon secondState, bool isShow)
	{
		if (isShow)
		{
			if (secondState != StateAnimationsWeapon.show)
			{
				if (!lobbySceneManager.WeaponContextController.GetShowCamouflage())
				{
					lobbySceneManager.ActionEndAnimationsGun.Invoke(isShow);
				}
                
				if (!lobbySceneManager.EquipmentContextController.GetShowCamouflage())
				{
					lobbySceneManager.ActionEndAnimationsArmor.Invoke(isShow);
				}
			}
		}
		else
		{
			if (!lobbySceneManager.WeaponContextController.GetShowCamouflage())
			{
				lobbySceneManager.ActionEndAnimationsGun.Invoke(isShow);
			}
            
			if (!lobbySceneManager.EquipmentContextController.GetShowCamouflage())
			{
				lobbySceneManager.ActionEndAnimationsArmor.Invoke(isShow);
			}
		}
	}
    
	/// <summary>
	/// current returns the target's own transform. As a second state it is read when the sequence
	/// is built, so the tween stays where the object already is. Any unlisted state throws
	/// ArgumentOutOfRangeException.
	/// </summary>
	public Transform ChooseTransform(AnimationsData gun, StateAnimationsWeapon state, Transform TargetObject)
	{
		Transform targetTransform;

		switch (state)
		{
			case StateAnimationsWeapon.current:
				targetTransform = TargetObject.transform;
				break;

			case StateAnimationsWeapon.shop:
				targetTransform = gun.Shop;
				break;

			case StateAnimationsWeapon.show:
				targetTransform = gun.Show;
				break;

			case StateAnimationsWeapon.camouflage:
				targetTransform = gun.Camuflage;
				break;
			
			case StateAnimationsWeapon.statistic:
				targetTransform = gun.Statistic;
				break;
			
			default:
				throw new ArgumentOutOfRangeException("state", state, null);
		}

		return targetTransform;
	}
}
