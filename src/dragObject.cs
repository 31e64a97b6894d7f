/*
 * Lets the mouse drag this object: a left click whose ray hits it starts a coroutine that keeps
 * moving it along the camera ray at the hit distance until the button is released.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class dragObject : MonoBehaviour
{
    public IEnumerator DragObject(float distance)
    {
        Camera mainCamera = this.FindCamera();
        while (Input.GetMouseButton(0))
        {
            Ray ray = mainCamera.ScreenPointToRay(Input.mousePosition);
            // Using the fixed hit distance keeps the object at the same depth from the camera
            // while it follows the cursor.
            this.transform.position = ray.GetPoint(distance);
            yield return null;
        }
    }

    public Camera FindCamera()
    {
        // Falls back to the main camera when this object has no camera of its own.
        return (this.camera == null) ? Camera.main : this.camera;
    }

    public void Main()
    {
    }

    public void Start()
    {
    }

    public void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Camera camera = this.FindCamera();
            RaycastHit hitInfo = new RaycastHit();
            // Only a hit on this object within 100 units starts a drag.
            if (Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition), out hitInfo, 100f) && hitInfo.transform == this.transform)
            {
                // Passes the hit distance so the drag starts at the clicked point's depth.
                this.StartCoroutine("DragObject", hitInfo.distance);
            }
        }
    }
}
