/// <summary>
/// Tutorial stages in declared order, from TutorialStartState 0 through TutorialComplete 8.
/// </summary>
public enum ETutorialStageType {
    TutorialStartState,
    TutorialShowWeaponOnly,
    TutorialBuyWeaponOnly,
    TutorialBuyCamouflageOnly,
    TutorialShowBattleOnly,
    TutorialBuyFirstArmorAndUpgrade,
    TutorialStartWeaponUpgrade,
    TutorialEndWeaponUpgrade,
    TutorialComplete
}
