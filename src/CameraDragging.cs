/*
 * Pans the main camera while the right mouse button is held, unless Left Control is down, keeping
 * the world point grabbed at the start of the drag under the cursor.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CameraDragging : MonoBehaviour
{
      private Vector3 Origin;
      private Vector3 Difference;
      private Vector3 ResetCamera;
      private bool drag = false;

    private void Start()
    {
           ResetCamera = Camera.main.transform.position;
    }

    // Update is called once per frame
    private void LateUpdate()
    {
       if(Input.GetMouseButton(1) && !Input.GetKey(KeyCode.LeftControl))
       {
         Difference = Camera.main.ScreenToWorldPoint(Input.mousePosition) - Camera.main.transform.position;

         if(drag == false)
         {
            drag = true;
            Origin = Camera.main.ScreenToWorldPoint(Input.mousePosition);
         }
       }
       else
       {
        drag = false;
       }

       if(drag)
       {
            // Difference is the cursor's offset from the camera. With Origin (5, 0) and an offset
            // of (2, 0), the camera moves to (3, 0), which puts the grabbed point back under the
            // cursor.
            Camera.main.transform.position = Origin - Difference;
       }
    }
}
