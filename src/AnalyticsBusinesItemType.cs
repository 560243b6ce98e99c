/// <summary>
/// Business item kinds with explicit values; notdefined is 0, the default.
/// </summary>
public enum AnalyticsBusinesItemType {
    notdefined = 0,
    
    goldPack = 1,
    moneyPack = 2,
    ticketPack = 3,    
    vip = 4, 
}
