/*
 * Zenject installer whose InstallBindings adds no bindings to its context.
 */
using UnityEngine;
using Zenject;

public class SceneStartInstaller : MonoInstaller<SceneStartInstaller>
{
    public override void InstallBindings()
    {
    }
}
