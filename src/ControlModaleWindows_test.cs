/*
 * Shows ModalWindowsOnStart once at start, then every frame shows ModalWindows while the key named
 * by ListKeyButton is held; nothing here hides either object again.
 */
using UnityEngine;

public class ControlModaleWindows_test : MonoBehaviour {

    public GameObject ModalWindowsOnStart;
    public GameObject ModalWindows;
    public string ListKeyButton;

    public void GetButton(string _keyButton)
    {
        if(Input.GetKey(_keyButton))
        {
            ModalWindows.SetActive(true);
        }
    }

    void Start()
    {
        ModalWindowsOnStart.SetActive(true);
    }

    // Update is called once per frame
    void Update()
    {
        GetButton(ListKeyButton);
    }
}
