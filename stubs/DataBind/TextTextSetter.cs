// Stand-in for Slash.Unity.DataBind.UI.Unity.Setters.TextTextSetter: the binder component that shows a bound string in a Text (src/ only holds references to it).
using UnityEngine;

namespace Slash.Unity.DataBind.UI.Unity.Setters
{
    public class TextTextSetter : MonoBehaviour
    {
    }
}
