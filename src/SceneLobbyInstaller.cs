/*
 * Zenject installer whose InstallBindings adds no bindings to its context.
 */
using UnityEngine;
using Zenject;

public class SceneLobbyInstaller : MonoInstaller<SceneLobbyInstaller>
{
    public override void InstallBindings()
    {
    }
}
