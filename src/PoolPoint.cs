/*
 * Holds an inspector-set list of TypePointUpgrade entries and has no behaviour.
 */
using System.Collections.Generic;
using UnityEngine;

public class PoolPoint : MonoBehaviour 
{
    public List<TypePointUpgrade> ListPointData;
}
