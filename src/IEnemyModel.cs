/*
 * An opponent's player model, which adds shooting, a shot event and an assistance flag.
 */
using System;

public interface IEnemyModel : IPrimitivePlayerModel, IDisposable
{
    event Action<ShotData> ActionShoot;

    void Shoot(ShotData shotData);
    void SetAssistance(bool isActive);
    bool IsAssistance();
}
