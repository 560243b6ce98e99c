/*
 * Button that sends its flag and the text of three input fields to GameEnvironment's debug command
 * handler when clicked.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class DebugCommandView : MonoBehaviour
{
   public bool IsDebugCommand2;
   public InputField InputField1;
   public InputField InputField2;
   public InputField InputField3;

   private Button _button;
   
   private void Start()
   {
      _button = GetComponent<Button>();
      
      // If any field is missing, the listener is never added, so clicking does nothing.
      if (InputField1 == null || InputField2 == null || InputField3 == null)
      {
         Debug.LogErrorFormat("DebugCommandView->Start.Error: some input field == null!");
         return;
      }
      
      _button.onClick.AddListener(OnClickButton);
   }

   private void OnDestroy()
   {
      if (_button != null)
      {
         // Removes every click listener on the button, not only the one added here.
         _button.onClick.RemoveAllListeners();
      }
   }

   private void OnClickButton()
   {
     GameEnvironment.Instance.ButtonDebugCommand(IsDebugCommand2, InputField1.text, InputField2.text, InputField3.text);
   }
}
