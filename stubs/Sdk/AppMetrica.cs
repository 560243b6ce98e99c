// Stand-in for Yandex AppMetrica: the AppMetrica component (its APIKey set before the object is instantiated) and the config struct; it sends nothing.
using UnityEngine;

public struct YandexAppMetricaConfig { }

public class AppMetrica : MonoBehaviour
{
    public string APIKey;

    private void Awake()
    {
        Debug.Log("[AppMetrica] activated with key " + (string.IsNullOrEmpty(APIKey) ? "(none)" : APIKey));
    }
}
