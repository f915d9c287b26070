// Stand-in for Unity UI Extensions' VRInputModule: tracks the object under the VR cursor and submits clicks to its Button.
namespace UnityEngine.UI.Extensions
{
    public class VRInputModule : MonoBehaviour
    {
        public static Vector3 cursorPosition;
        /// <summary>The object the cursor is over, or null.</summary>
        public static GameObject hovered;

        public static void PointerEnter(GameObject obj) { hovered = obj; }

        public static void PointerExit(GameObject obj)
        {
            if (ReferenceEquals(hovered, obj)) hovered = null;
        }

        /// <summary>Presses obj's Button (the Button decides whether it can be pressed).</summary>
        public static void PointerSubmit(GameObject obj)
        {
            Button button = obj != null ? obj.GetComponent<Button>() : null;
            if (button != null) button.Press();
        }

        internal static void ResetStatics()
        {
            cursorPosition = Vector3.zero;
            hovered = null;
        }
    }
}
