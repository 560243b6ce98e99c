/*
 * Holds inspector-set references for an armory panel and exposes an ArmoryController through the
 * static Instance. Awake stores the object itself, and before that the getter searches the scene.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ArmoryController : MonoBehaviour {
    public GameObject panelArmory;
    public int scaleScroll;
    public float scaleTime;

    public Canvas canvas;
    public GameObject prefabButton;
    public int countElementOnScreen;
    public GameObject parentButton;
    public static GameObject[] button;
    public int arrayButtonLenght;

    private static ArmoryController instance;

    public static ArmoryController Instance
    {
        get
        {
            if (instance == null)
            {
                // Unity does not support constructing a MonoBehaviour with new, so look up the
                // scene object instead.
                instance = FindObjectOfType<ArmoryController>();
            }

            return instance;
        }
    }
    void Awake()
    {
        // Each Awake overwrites the static, so the last instance to wake becomes the one returned.
        instance = this;
    }
}
