/*
 * Zenject installer whose InstallBindings adds no bindings to its context.
 */
using UnityEngine;
using Zenject;

public class CoreInstaller : MonoInstaller<CoreInstaller>
{
    public override void InstallBindings()
    {
    }
}
