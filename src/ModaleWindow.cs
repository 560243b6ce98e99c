/*
 * Lets a window close itself through MessageBox, which then reshows any queued window.
 */
using UnityEngine;

public class ModaleWindow : MonoBehaviour {
    public void Close()
    {
        MessageBox.Instance.Close(transform);
    }
}
