/// <summary>
/// Internal tutorial triggers, numbered 0 to 4 in order.
/// </summary>
enum ETutorialTrigger {
    IsShowFirstRank,
    IShowFirstTickets,
    IsShowNewMap,
    IsShowMastering,
    IsFirstNameChange
}
