/*
 * Zenject installer whose InstallBindings adds no bindings to its context.
 */
using UnityEngine;
using Zenject;

public class SceneBattleInstaller : MonoInstaller<SceneBattleInstaller>
{
    public override void InstallBindings()
    {
    }
}
