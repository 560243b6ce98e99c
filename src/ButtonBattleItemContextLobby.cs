/*
 * Holds the bindable state of one map button in the lobby: its map and mode, lock state, mastering
 * progress, location bonuses and several visibility flags. Each value is a private Property<T>
 * field paired with a public wrapper whose setter assigns Value, so views bound to the wrapper see
 * the change. The class computes nothing, so related values are set separately by whoever fills
 * the context and are not kept in step here. Examples are stamina as text and as a number,
 * mastering points and their slider, lock experience as slider and text, and bonus rates and their
 * texts.
 */
using Slash.Unity.DataBind.Core.Data;
using UnityEngine;

public class ButtonBattleItemContextLobby : Context {
  /// <summary>
  /// Fields are readonly, so each Property instance lives as long as the context and only its Value
  /// changes. Bindings attached to a field stay attached across updates.
  /// </summary>
  readonly private Property<bool> isRankedMatchProperty = new Property<bool>();
  readonly private Property<string> mapIdProperty = new Property<string>();
  readonly private Property<string> nameBaldleMapProperty = new Property<string>();
  readonly private Property<string> nameMapProperty = new Property<string>();
  readonly private Property<string> staminaMapProperty = new Property<string>();
  readonly private Property<string> playersMapProperty = new Property<string>();
  readonly private Property<string> difficultyMapProperty = new Property<string>();
  readonly private Property<Sprite> iconRoomMapProperty = new Property<Sprite>();
  /// <summary>
  /// This is a separate store from staminaMapProperty. Setting StaminaMap does not update
  /// IntStaminaMap or the reverse.
  /// </summary>
  readonly private Property<int> intStaminaMapProperty = new Property<int>();
  readonly private Property<bool> isShowPlayProperty = new Property<bool>();
  readonly private Property<bool> isJoinProperty = new Property<bool>();
  readonly private Property<bool> isCanJoinProperty = new Property<bool>();
  readonly private Property<bool> isCommandModeMapProperty = new Property<bool>();
  readonly private Property<bool> isLockedMapProperty = new Property<bool>();
  readonly private Property<string> lockedMapTextProperty = new Property<string>();
  readonly private Property<Sprite> lockedMapChevronSpriteProperty = new Property<Sprite>();
  /// <summary>
  /// Owned and maximum points are stored as given, and no ratio is derived from them here. The
  /// slider value below must be set by the caller if it should match them.
  /// </summary>
  readonly private Property<int> masteringOwnedPointsProperty = new Property<int>();
  readonly private Property<int> masteringMaxPointsProperty = new Property<int>();
  readonly private Property<float> masteringPointsSliderProperty = new Property<float>();
  readonly private Property<int> masteringStarCountProperty = new Property<int>();
  readonly private Property<Sprite> masteringStarSpriteProperty = new Property<Sprite>();
  readonly private Property<bool> isShowMasteringProperty = new Property<bool>();
  readonly private Property<bool> isLockedMasteringProperty = new Property<bool>();
  /// <summary>
  /// The slider and text for the locked map's experience are independent values. Setting one leaves
  /// the other untouched.
  /// </summary>
  readonly private Property<float> lockedMapExpSliderProperty = new Property<float>();
  readonly private Property<string> lockedMapExpTextProperty = new Property<string>();
  /// <summary>
  /// These hold enum values. Until set, each reads as the enum's default value.
  /// </summary>
  readonly private Property<BattleType> modeBattleProperty = new Property<BattleType>();
  readonly private Property<TypeWindowInBattle> windowBattleProperty = new Property<TypeWindowInBattle>();
  readonly private Property<string> buttonTitleProperty = new Property<string>();
  readonly private Property<bool> isShowLocationBonusProperty = new Property<bool>();
  readonly private Property<string> textLocationBonusProperty = new Property<string>();
  /// <summary>
  /// The alpha values are plain floats, separate from the bonus texts beside them. Hiding or fading
  /// a bonus means setting its alpha explicitly.
  /// </summary>
  readonly private Property<float> moneyBonusAlphaValueProperty = new Property<float>();
  readonly private Property<string> textMoneyBonusProperty = new Property<string>();
  readonly private Property<float> pointsBonusAlphaValueProperty = new Property<float>();
  readonly private Property<string> textPointsBonusProperty = new Property<string>();
  readonly private Property<bool> isWeaponCamouflageProperty = new Property<bool>();
  readonly private Property<bool> isEquipmentCamouflageProperty = new Property<bool>();
  readonly private Property<string> nameLocationProperty = new Property<string>();
  readonly private Property<bool> isShowAttentionArrowsProperty = new Property<bool>();
  /// <summary>
  /// The bonus rates are stored as given. Nothing here turns them into TextMoneyBonus or
  /// TextPointsBonus, so a rate change needs the matching text set as well.
  /// </summary>
  readonly private Property<float> locationMoneyBonusRateProperty = new Property<float>();
  readonly private Property<float> locationRankPointsBonusRateProperty = new Property<float>();

  public bool IsRankedMatch {
    get { return isRankedMatchProperty.Value; }
    set {
      isRankedMatchProperty.Value = value;
    }
  }
  
  public string MapId
  {
    get { return mapIdProperty.Value; }
    set { mapIdProperty.Value = value; }
  }


  /// <summary>
  /// The wrapper is named NameBandleMap and reads and writes nameBaldleMapProperty. Bindings refer
  /// to the wrapper name, so renaming it changes what views must bind to.
  /// </summary>
  public string NameBandleMap
  {
    get { return nameBaldleMapProperty.Value; }
    set { nameBaldleMapProperty.Value = value; }
  }

  public string NameMap
  {
    get { return nameMapProperty.Value; }
    set { nameMapProperty.Value = value; }
  }

  /// <summary>
  /// This string is shown as given and is not parsed from or into IntStaminaMap.
  /// </summary>
  public string StaminaMap
  {
    get { return staminaMapProperty.Value; }
    set { staminaMapProperty.Value = value; }
  }

  public string PlayersMap
  {
    get { return playersMapProperty.Value; }
    set { playersMapProperty.Value = value; }
  }

  public string DifficultyMap
  {
    get { return difficultyMapProperty.Value; }
    set { difficultyMapProperty.Value = value; }
  }

  public Sprite IconRoomMap
  {
    get { return iconRoomMapProperty.Value; }
    set { iconRoomMapProperty.Value = value; }
  }

  public int IntStaminaMap
  {
    get { return intStaminaMapProperty.Value; }
    set { intStaminaMapProperty.Value = value; }
  }

  /// <summary>
  /// IsShowPlay, IsJoin and IsCanJoin are independent flags. No combination is enforced here, so
  /// any mix the caller sets is what the view receives.
  /// </summary>
  public bool IsShowPlay
  {
    get { return isShowPlayProperty.Value; }
    set { isShowPlayProperty.Value = value; }
  }

  public bool IsJoin
  {
    get { return isJoinProperty.Value; }
    set { isJoinProperty.Value = value; }
  }

  public bool IsCanJoin
  {
    get { return isCanJoinProperty.Value; }
    set { isCanJoinProperty.Value = value; }
  }

  public bool IsCommandModeMap
  {
    get { return isCommandModeMapProperty.Value; }
    set { isCommandModeMapProperty.Value = value; }
  }

  /// <summary>
  /// The lock flag does not hide or clear the locked text, chevron or experience values. Those keep
  /// whatever was last set.
  /// </summary>
  public bool IsLockedMap
  {
    get { return isLockedMapProperty.Value; }
    set { isLockedMapProperty.Value = value; }
  }

  public string LockedMapText
  {
    get { return lockedMapTextProperty.Value; }
    set { lockedMapTextProperty.Value = value; }
  }

  public Sprite LockedMapChevronSprite
  {
    get { return lockedMapChevronSpriteProperty.Value; }
    set { lockedMapChevronSpriteProperty.Value = value; }
  }

  public int MasteringOwnedPoints
  {
    get { return masteringOwnedPointsProperty.Value; }
    set { masteringOwnedPointsProperty.Value = value; }
  }

  public int MasteringMaxPoints
  {
    get { return masteringMaxPointsProperty.Value; }
    set { masteringMaxPointsProperty.Value = value; }
  }

  /// <summary>
  /// Stored as given, with no clamping. Any range the view expects must be kept by the caller.
  /// </summary>
  public float MasteringPointsSlider
  {
    get { return masteringPointsSliderProperty.Value; }
    set { masteringPointsSliderProperty.Value = value; }
  }

  public int MasteringStarCount
  {
    get { return masteringStarCountProperty.Value; }
    set { masteringStarCountProperty.Value = value; }
  }

  public Sprite MasteringStarSprite
  {
    get { return masteringStarSpriteProperty.Value; }
    set { masteringStarSpriteProperty.Value = value; }
  }

  /// <summary>
  /// Showing mastering and locking it are separate flags. Both can be true at once, and the view
  /// decides how that combination appears.
  /// </summary>
  public bool IsShowMastering
  {
    get { return isShowMasteringProperty.Value; }
    set {
      isShowMasteringProperty.Value = value;
    }
  }

  public bool IsLockedMastering
  {
    get { return isLockedMasteringProperty.Value; }
    set { isLockedMasteringProperty.Value = value; }
  }

  public float LockedMapExpSlider
  {
    get { return lockedMapExpSliderProperty.Value; }
    set { lockedMapExpSliderProperty.Value = value; }
  }

  public string LockedMapExpText
  {
    get { return lockedMapExpTextProperty.Value; }
    set { lockedMapExpTextProperty.Value = value; }
  }

  public BattleType ModeBattle
  {
    get { return modeBattleProperty.Value; }
    set { modeBattleProperty.Value = value; }
  }


  public TypeWindowInBattle WindowBattle
  {
    get { return windowBattleProperty.Value; }
    set { 
      windowBattleProperty.Value = value;
    }
  }

  public string ButtonTitle
  {
    get { return buttonTitleProperty.Value; }
    set { buttonTitleProperty.Value = value; }
  }

  public bool IsShowLocationBonus
  {
    get { return isShowLocationBonusProperty.Value; }
    set
    {
      isShowLocationBonusProperty.Value = value;
    }
  }

  public string TextLocationBonus
  {
    get { return textLocationBonusProperty.Value; }
    set
    {
      textLocationBonusProperty.Value = value;
    }
  }

  /// <summary>
  /// Stored as given, with no clamping to any range.
  /// </summary>
  public float MoneyBonusAlphaValue
  {
    get { return moneyBonusAlphaValueProperty.Value; }
    set { moneyBonusAlphaValueProperty.Value = value; }
  }

  public string TextMoneyBonus
  {
    get { return textMoneyBonusProperty.Value; }
    set
    {
      textMoneyBonusProperty.Value = value;
    }
  }

  public float PointsBonusAlphaValue
  {
    get { return pointsBonusAlphaValueProperty.Value; }
    set { pointsBonusAlphaValueProperty.Value = value; }
  }

  public string TextPointsBonus
  {
    get { return textPointsBonusProperty.Value; }
    set
    {
      textPointsBonusProperty.Value = value;
    }
  }

  public bool IsWeaponCamouflage
  {
    get { return isWeaponCamouflageProperty.Value; }
    set { isWeaponCamouflageProperty.Value = value; }
  }

  public bool IsEquipmentCamouflage
  {
    get { return isEquipmentCamouflageProperty.Value; }
    set { isEquipmentCamouflageProperty.Value = value; }
  }

  public string NameLocation
  {
    get { return nameLocationProperty.Value; }
    set { nameLocationProperty.Value = value; }
  }

  public bool IsShowAttentionArrows
  {
    get { return isShowAttentionArrowsProperty.Value; }
    set { isShowAttentionArrowsProperty.Value = value; }
  }

  /// <summary>
  /// Stored as given. No rounding or formatting is applied, and the value is not copied into
  /// TextMoneyBonus.
  /// </summary>
  public float LocationMoneyBonusRate
  {
    get { return locationMoneyBonusRateProperty.Value; }
    set
    {
      locationMoneyBonusRateProperty.Value = value;
    }
  }

  /// <summary>
  /// Like the money rate, this value is independent of TextPointsBonus and PointsBonusAlphaValue,
  /// which keep their last values when the rate changes.
  /// </summary>
  public float LocationRankPointsBonusRate
  {
    get { return locationRankPointsBonusRateProperty.Value; }
    set
    {
      locationRankPointsBonusRateProperty.Value = value;
    }
  }
}
