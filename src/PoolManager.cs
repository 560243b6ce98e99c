/*
 * Keeps fixed-size pools of inactive object copies, one pool per object type, built in Awake from
 * the inspector list. Each InstantiatePoolGO overload takes the first inactive copy of a type,
 * places it by rotation or by forward direction and activates it. The timed overloads also
 * schedule the copy to deactivate, which returns it to the pool. Pools never grow, so callers get
 * null when every copy of a type is in use or the type was never listed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PoolManager : MonoBehaviour
{
    public static PoolManager Instance;
    public List<PollObject> PollObjectList;

    /// <summary>
    /// A copy counts as free purely by being inactive in the hierarchy; no separate free list is
    /// kept.
    /// </summary>
    private Dictionary<PoolObjectType, List<GameObject>> InstancePool = new Dictionary<PoolObjectType, List<GameObject>>();
    
    private void Awake()
    {
        foreach (PollObject i in PollObjectList)
        {
            List<GameObject> newPollList = new List<GameObject>();
            // For example, InitCount 3 yields three copies, and a fourth request while all three
            // are active returns null.
            for (int x = 0; x < i.InitCount; x++)
            {
                GameObject newGO = Instantiate(i.PollGameObject);
                newGO.SetActive(false);
                newPollList.Add(newGO);
            }
            // A repeated type in the list makes Add throw, which leaves Instance unset because it
            // is assigned after the loop.
            InstancePool.Add(i.PollObjectType, newPollList);
        }
        // Set last, after every pool exists.
        Instance = this;
    }

    public GameObject InstantiatePoolGO(PoolObjectType type, Vector3 position, Quaternion rotation)
    {
        GameObject pollObject = GetObject(type);
        if (pollObject != null)
        {
            pollObject.transform.position = position;
            pollObject.transform.rotation = rotation;
            pollObject.SetActive(true);
        }
        return pollObject;
    }

    public GameObject InstantiatePoolGO(PoolObjectType type, Vector3 position, Quaternion rotation, float timeDeactivate)
    {
        GameObject pollObject = GetObject(type);
        if (pollObject != null)
        {
            pollObject.transform.position = position;
            pollObject.transform.rotation = rotation;
            // The timer runs as a coroutine on this manager, so it stops if the manager's object
            // is disabled or destroyed, leaving the copy active.
            StartCoroutine(deactivate(pollObject, timeDeactivate));
            pollObject.SetActive(true);
        }
        return pollObject;
    }

    public GameObject InstantiatePoolGO(PoolObjectType type, Vector3 position, Vector3 forward)
    {
        GameObject pollObject = GetObject(type);
        if (pollObject != null)
        {
            pollObject.transform.position = position;
            // Setting forward rotates the copy so its local z axis points along the given
            // direction.
            pollObject.transform.forward = forward;
            pollObject.SetActive(true);
        }
        return pollObject;
    }

    public GameObject InstantiatePoolGO(PoolObjectType type, Vector3 position, Vector3 forward, float timeDeactivate)
    {
        GameObject pollObject = GetObject(type);
        if (pollObject != null)
        {
            pollObject.transform.position = position;
            pollObject.transform.forward = forward;
            StartCoroutine(deactivate(pollObject, timeDeactivate));
            pollObject.SetActive(true);
        }
        return pollObject;
    }

    private GameObject GetObject(PoolObjectType type)
    {
        return FindObject(type);
    }

    private GameObject FindObject(PoolObjectType type)
    {
        GameObject finder = null;
        if (InstancePool.ContainsKey(type))
        {
            List<GameObject> list = InstancePool[type];
            // Returns the first inactive copy in creation order, or null when all are active.
            finder = list.Find(f => f.activeInHierarchy == false);
        }
        else
        {
            Debug.LogError("type: " + type + "; Not Found in PoolManager");
        }
        return finder;
    }

    IEnumerator deactivate(GameObject go, float timeDeactivate)
    {
        // Deactivating after the delay makes the copy free for the next request.
        yield return new WaitForSeconds(timeDeactivate);
        go.SetActive(false);
    }
}
