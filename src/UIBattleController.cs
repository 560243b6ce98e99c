/*
 * Empty MonoBehaviour; attaching it to an object adds no behavior.
 */
using UnityEngine;
using DG.Tweening;

public class UIBattleController : MonoBehaviour
{
}
