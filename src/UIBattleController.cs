using UnityEngine;
using Carrot;
using Carrot.SFXPostprocessing;
using DG.Tweening;

/// <summary>
/// Has no members, so adding this component changes no behaviour.
/// </summary>
public class UIBattleController : MonoBehaviour
{
}
