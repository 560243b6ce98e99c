/*
 * Shows a dialog when W, A, S or D is pressed while it is hidden, then a coroutine hides it after
 * timeHideSeconds.
 */
using UnityEngine;
using System.Collections;

public class DialogHelperComponent : MonoBehaviour
{
    public GameObject DialogGO;
    public float timeHideSeconds = 10;

    // Use this for initialization
    private void Start()
    {
        DialogGO.SetActive(false);
    }

    // Update is called once per frame
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.D))
        {
            // Only one hide coroutine starts per showing, since presses while the dialog is
            // visible are ignored.
            if (!DialogGO.activeInHierarchy)
            {
                DialogGO.SetActive(true);
                StartCoroutine(HideDialog(timeHideSeconds));
            }            
        }        
    }

    IEnumerator HideDialog(float timeHide)
    {
        yield return new WaitForSeconds(timeHide);
        DialogGO.SetActive(false);
    }
}
