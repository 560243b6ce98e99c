/*
 * Declares an empty class, with Debug aliased to UnityEngine.Debug.
 */
using UnityEngine;
using Debug = UnityEngine.Debug;


public class UtilsAuxiliary
{	

}
