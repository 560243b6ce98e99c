/*
 * Declares an empty MonoBehaviour component with no members.
 */
using DG.Tweening;
using UnityEngine;

public class ShowMobName : MonoBehaviour
    {

    }
