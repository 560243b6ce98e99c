/*
 * Passes the map's two animation-end calls on to the StoreWindowLogic on the parent object; if the
 * parent has none, the calls do nothing.
 */
using UnityEngine;

public class StoryAnimationMapHelper : MonoBehaviour
{
    public void AnimationMapFirstEnd()
    {
        StoreWindowLogic parentSc = transform.parent.GetComponent<StoreWindowLogic>();
        if (parentSc)
        {
            parentSc.AnimationMapFirstEnd();
        }
    }
    
    public void AnimationMapSecondEnd()
    {
        StoreWindowLogic parentSc = transform.parent.GetComponent<StoreWindowLogic>();
        if (parentSc)
        {
            parentSc.AnimationMapSecondEnd();
        }
    }
}
