// Stand-in for Zenject.MonoInstaller<TDerived>: a scene component whose InstallBindings the project's installers override.
using UnityEngine;

namespace Zenject
{
    public abstract class MonoInstaller<TDerived> : MonoBehaviour where TDerived : MonoInstaller<TDerived>
    {
        public virtual void InstallBindings() { }
    }
}
