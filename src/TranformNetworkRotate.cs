/*
 * Checks an observed transform on a fixed interval and sends network events when it has turned
 * past a threshold angle, or when the battle scene reports a targeting type.
 */
using System.Collections;
using UnityEngine;

public class TranformNetworkRotate : MonoBehaviour
{
    public Transform TransformObserve;
    
    /// <summary>
    /// Last direction sent; it changes only when a rotate event fires, so small turns add up, and
    /// with a threshold of 10 two 6-degree turns send an event at the second check.
    /// </summary>
    Vector3 oldForwardVector3;
    
    public float NetUpdateTime = 1f;
    [Tooltip("Tooltip text")]
    public float DeltaAngleRotateEvent = 10f;
    public float DeltaAngleTargetingEvent = 3f;

    void Start()
    {
        oldForwardVector3 = TransformObserve.forward;
        // Without a NetController the polling coroutine never starts.
        if (NetController.Instance != null)
        {
            StartCoroutine(NetUpdate(NetUpdateTime));
        }
        else
        {
            Debug.Log("Local scene - not sync tranform position !!!");
        }
    }

    /// <summary>
    /// Оповещение об изменении вращения трансформ
    /// </summary>
    /// <param name="_time">Интервал проверки в секдах</param>
    IEnumerator NetUpdate(float _time)
    {
        while (true)
        {
            yield return new WaitForSeconds(_time);
            CheckTransform();
        }
    }

    void CheckTransform()
    {
        if (oldForwardVector3 != TransformObserve.forward)
        {
            float _rotAngle = Vector3.Angle(oldForwardVector3, TransformObserve.forward);
            if (_rotAngle > DeltaAngleRotateEvent)
            {
                oldForwardVector3 = TransformObserve.forward;
                MonoBehaviourSingleton<GameEnvironment>.Instance.NetProvider.RotateEvent(TransformObserve.forward);
            }
        }
        
        // Runs on every check, separately from rotation; any nonzero result from
        // CalculateShotSpawn sends a targeting event.
        int _targetType = 0;
        _targetType = BattleSceneManager.Instance.CalculateShotSpawn(null);
        
        if (_targetType != 0)
        {
            MonoBehaviourSingleton<GameEnvironment>.Instance.NetProvider.RotateTargetingEvent(_targetType, TransformObserve.forward);
        }
    }
}
