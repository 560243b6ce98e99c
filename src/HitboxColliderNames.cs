using UnityEngine;

/// <summary>
/// Per-body-part collider references on a character, so hit handling can tell which part was
/// struck.
/// </summary>
public class HitboxColliderNames : MonoBehaviour
{
    /// <summary> Компонент головы. </summary>
    public Collider Head;

    /// <summary> Компонент верхнего отдела позвоночника. </summary>
    public Collider SpineUp;

    /// <summary> Компонент нижнего отдела позвоночника. </summary>
    public Collider SpineDown;

    /// <summary> Компонент верхнего отдела левой руки. </summary>
    public Collider ArmLeftUp;

    /// <summary> Компонент нижнего отдела левой руки. </summary>
    public Collider ArmLeftDown;

    /// <summary> Компонент верхнего отдела правой руки. </summary>
    public Collider ArmRightUp;

    /// <summary> Компонент нижнего отдела правой руки. </summary>
    public Collider ArmRightDown;

    /// <summary> Компонент верхнего отдела левой ноги. </summary>
    public Collider LegLeftUp;

    /// <summary> Компонент нижнего отдела левой ноги. </summary>
    public Collider LegLeftDown;

    /// <summary> Компонент верхнего отдела правой ноги. </summary>
    public Collider LegRightUp;

    /// <summary> Компонент нижнего отдела правой ноги. </summary>
    public Collider LegRightDown;
}
