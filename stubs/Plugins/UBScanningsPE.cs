// Stand-in for UBScanningsPE (the night-vision scanning camera effect): a component the game switches on and off; nothing is drawn.
using UnityEngine;

public class UBScanningsPE : MonoBehaviour { }
