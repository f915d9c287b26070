/*
 * Moves a cursor object with the mouse and forwards trigger overlaps and left clicks to
 * VRInputModule as pointer enter, exit and submit events.
 */
using UnityEngine;

namespace UnityEngine.UI.Extensions
{
    [AddComponentMenu("UI/Extensions/VR Cursor")]
    public class VRCursor : MonoBehaviour
    {
        public float xSens;
        public float ySens;

        
        private Collider currentCollider;

        // Update is called once per frame
        void Update ()
        {
            //call these in update since they dont essentially disable or enable gameObjects  
            Vector3 newPos = new Vector3(Input.mousePosition.x * xSens, Input.mousePosition.y * ySens - 1, transform.position.z);
            // Example: mouse (100, 50) with both sensitivities at 0.01 gives position (1, -0.5),
            // keeping the current z.
            transform.position = newPos;
            VRInputModule.cursorPosition = transform.position;

            if (Input.GetMouseButtonDown(0))
            {
                if (currentCollider)
                {
                    VRInputModule.PointerSubmit(currentCollider.gameObject);
                }
            }
        }
        private void OnTriggerEnter(Collider other)
        {
            VRInputModule.PointerEnter(other.gameObject);
            this.currentCollider = other;
        }

        private void OnTriggerExit(Collider other)
        {
            VRInputModule.PointerExit(other.gameObject);
            // Clears the target only if it is the collider being left, so exiting an older overlap
            // keeps the newer one.
            if (currentCollider == other)
                currentCollider = null;
        }
    }
}
