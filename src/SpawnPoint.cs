/*
 * Marks a spawn location in a level and holds editor-side data for it. AssignID gives the point
 * the next id above the highest found on objects tagged "SpawnPoint". OnValidate turns the point
 * to face the player horizontally and moves it under the "SpawnPoints" object. OnDrawGizmos draws
 * a sphere colored by pose. SpawnPointModel and SpawnPointsPackModel are serializable data records
 * of points grouped into packs.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpawnPoint : MonoBehaviour
{
    [HideInInspector]
    public int Id;

    public enum TYPE {player, bonus};
    [HideInInspector]
    public TYPE Type;

    [HideInInspector]
    public int PoseID;

    public Color AmbientColor = Color.white;

    public int Distance { get; private set; }
    public int Difficulty;	// сложность точки спавна
    
    private Transform _playerTransform;
    private Animator _animator;

    public void AssignID()
    {
        // A non-zero id is kept, so calling this again never renumbers a point.
        if (Id != 0)
        {
            return;
        }

        // Ids 1, 4 and 2 give 5. FindGameObjectsWithTag returns only active objects, so inactive
        // or untagged points are not counted.
        int maxId = 0;
        GameObject[] spawnPoints = GameObject.FindGameObjectsWithTag("SpawnPoint");
        
        for (int i = 0; i < spawnPoints.Length; i++)
        {
            var spawnPointId = spawnPoints[i].GetComponent<SpawnPoint>().Id;
            if (spawnPointId > maxId)
            {
                maxId = spawnPointId;
            }
        }
        
        Id = maxId+1;
    }
    
    private void OnValidate()
    {
        if (_playerTransform == null)
        {
            GameObject playerObject = GameObject.FindGameObjectWithTag("Player");
            if (playerObject)
            {
                _playerTransform = playerObject.transform;
            }
        }

        if (_playerTransform)
        {
            // Uses the point's own height, so only the yaw changes.
            transform.LookAt(new Vector3(_playerTransform.position.x, transform.position.y, _playerTransform.position.z));
        }
    
        GameObject spawns = GameObject.Find("SpawnPoints");  
        if (!spawns)
        {
            return;
        }
        
        // Reparents only when the object is active in the hierarchy.
        if (gameObject.activeInHierarchy)
        {
            gameObject.transform.SetParent(spawns.transform);
        }
    }

    private void OnDrawGizmos()
    {
        if (!SpawnPointsManager.ShowGizmos)
        {
            return;
        }

        // Poses other than 0 to 2 keep whatever Gizmos.color was last set.
        if (PoseID == 0)
        {
            Gizmos.color = Color.red;
        }
        else if (PoseID == 1)
        {
            Gizmos.color = Color.yellow;
        }
        else if (PoseID == 2)
        {
            Gizmos.color = Color.green;
        }
        
        // The sphere is drawn one unit above the point.
        Gizmos.DrawSphere(new Vector3(transform.position.x, transform.position.y + 1, transform.position.z), SpawnPointsManager.SphereSize);
    }
}

[System.Serializable]
public class SpawnPointModel
{
    public int PointId;
    public Vector3 PointPosition;
    public float PointRotationY;
    public SpawnPoint.TYPE PoinType;

    public int MasteringLevel;
    public int PointPoseID;
}

[System.Serializable]
public class SpawnPointsPackModel
{
    public List<SpawnPointModel> SpawnPointsList;
    public string SpawnPointsMasteringMap;
    public int SpawnPointsMasteringMapIndex;
    public bool IsSelected;
}
