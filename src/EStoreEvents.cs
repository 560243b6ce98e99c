/// <summary>
/// Store events in five groups of four, each group ending in _Final, followed by finalAllStory as
/// value 20.
/// </summary>
public enum EStoreEvents{
    military_1,
    military_2,
    military_3,
    military_Final,
    east_1,
    east_2,
    east_3,
    east_Final,
    port_1,
    port_2,
    port_3,
    port_Final,
    factory_1,
    factory_2,
    factory_3,
    factory_Final,
    torgo_1,
    torgo_2,
    torgo_3,
    torgo_Final,
    finalAllStory
}
