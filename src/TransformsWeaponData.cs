/*
 * Stores a string id and four Transform references assigned per object.
 */
using UnityEngine;


public class TransformsWeaponData : MonoBehaviour {

    public string id;

    public Transform Shop;
    public Transform Show;
    public Transform Camuflage;
    public Transform Statistic;
}
