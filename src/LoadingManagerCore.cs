/*
 * A singleton component that hosts every loader's coroutines and keeps the list of live loaders.
 * CreateLoader builds a loader and registers it. Loaders unregister themselves through
 * RemoveLoader when they finish or abort.
 */
using System;
using System.Collections.Generic;

public class LoadingManagerCore : MonoBehaviourSingleton<LoadingManagerCore>
{
    // Менеджер закгрузки данных

    private List<Loader> _loadersList = new List<Loader>();

    private static Action<Loader> buh;

    public T CreateLoader<T>() where T : Loader, new()
    {
        T newLoader = new T();

        _loadersList.Add(newLoader);

        UnityEngine.Debug.LogFormat("CreateLoader. type: {0} count: {1}", typeof(T).ToString(), _loadersList.Count);

        return newLoader;
    }

    public void RemoveLoader(Loader loader)
    {
        // An unregistered loader is skipped, so the repeated removals from Abort and from routine
        // ends are harmless.
        if (_loadersList.Contains(loader))
        {
            _loadersList.Remove(loader);
        }

        UnityEngine.Debug.LogFormat("RemoveLoader. count: {0}", _loadersList.Count);
    }

    public void AbortAll()
    {
        _loadersList.ForEach(loader => loader.Abort());
        UnityEngine.Debug.LogFormat("Aborted {0} loaders.", _loadersList.Count);
        _loadersList.Clear();
    }
}
