/*
 * Instantiates ArmoryController's button prefab arrayButtonLenght times under its parentButton and
 * returns the instances in creation order.
 */
using UnityEngine;

public class CreateButton : MonoBehaviour {

    public static GameObject[] buttonCreate()
    {
        // A length of zero returns an empty array without instantiating anything.
        GameObject[] arrayButton = new GameObject[ArmoryController.Instance.arrayButtonLenght];
        for (int i = 0; i < arrayButton.Length; i++)
        {
            // Each button is created at the world origin with no rotation.
            GameObject createButton = Instantiate(ArmoryController.Instance.prefabButton, new Vector3(0f, 0f, 0f),
            Quaternion.identity, ArmoryController.Instance.parentButton.transform);
            arrayButton[i] = createButton;
        }
        return arrayButton;
    }

    public static void buttonRemove()
    {

    }
}
