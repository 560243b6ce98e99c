/*
 * Plays the flash grenade bounce sound on each collision this body enters.
 */
using UnityEngine;

public class FlashGrenade : MonoBehaviour {

    void OnCollisionEnter(Collision collision)
    {
        SoundManager.Instance.PlayFlashGrenadeBounce();
    }
}
