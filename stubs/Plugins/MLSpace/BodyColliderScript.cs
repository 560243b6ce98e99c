// Stand-in for the MLSpace ragdoll asset's BodyColliderScript and BodyParts: marks a body-part collider with its part and its index in the ragdoll.
using UnityEngine;

namespace MLSpace
{
    public enum BodyParts
    {
        None, Spine, Chest, Head,
        LeftShoulder, LeftElbow, RightShoulder, RightElbow,
        LeftHip, LeftKnee, RightHip, RightKnee
    }

    public class BodyColliderScript : MonoBehaviour
    {
        public BodyParts bodyPart = BodyParts.None;

        /// <summary>Index of this part in the ragdoll manager's body-part list, passed to StartHitReaction/StartRagdoll.</summary>
        public int index = -1;
    }
}
