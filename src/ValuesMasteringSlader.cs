/*
 * Holds three integers: preBorder, diffBorders and diffPointBorder.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class ValuesMasteringSlader
{

    public int preBorder;
    public int diffBorders;
    public int diffPointBorder;

}
