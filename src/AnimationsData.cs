/*
 * Plain data holder pairing a string id with four scene Transforms.
 */
using UnityEngine;

public class AnimationsData
{
    public string id;
    public Transform Shop;
    public Transform Show;
    public Transform Camuflage;
    public Transform Statistic;
}
