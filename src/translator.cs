// translates object along floor, with limited space

using UnityEngine;
using System.Collections;
public class translator : MonoBehaviour
{
	
	public Bounds movingBounds;
	private Camera mainCamera;
	
	private float translation_x;
	private float translation_z;
	private GameObject standContainer;
	private Vector3 stc_startpos;
public void Main()  {
}

	public void OnMouseDown () {
		RaycastHit hit;
		
		
		// A press that hits any collider under the cursor starts the drag, and that hit point is
		// the reference for later offsets.
		if (Physics.Raycast(mainCamera.ScreenPointToRay (Input.mousePosition), out hit))
	 	StartCoroutine("translateObject" , hit.point);

	}
	
	public void OnMouseExit () {
	// Leaving the object without the left button held destroys it. During a drag the button is
	// held, so the object survives.
	if (!Input.GetMouseButton(0)) {
		Destroy (gameObject);
		}
		}
	public IEnumerator translateObject(Vector3 startHit) {

		 Vector3 startPosition=transform.position;
		 while (Input.GetMouseButton(0)) {
		 RaycastHit hit;
		 
		 
		 if (Physics.Raycast(mainCamera.ScreenPointToRay(Input.mousePosition), out hit)) {
	 
 		
		 // Moves the object by the cursor's offset from the first hit, clamped so that half the
		 // object's x scale stays inside movingBounds. For example, bounds x from -2 to 2 with
		 // scale 1 limit x to -1.5..1.5.
		 var xPos=startPosition.x+hit.point.x-startHit.x;

		 var xPosClamped=Mathf.Clamp(xPos,movingBounds.min.x+0.5f*transform.localScale.x,movingBounds.max.x-0.5f*transform.localScale.x);
		var position=transform.position;
		position.x=xPosClamped;
		transform.position=position;
		 
		 var zPos=startPosition.z+hit.point.z-startHit.z;

		 var zPosClamped=Mathf.Clamp(zPos,movingBounds.min.z+0.5f*transform.localScale.z,movingBounds.max.z-0.5f*transform.localScale.z);
		position=transform.position;
		position.z=zPosClamped;
		transform.position=position;
         // Stores the clamped offset from the drag start; Update reads it to move standContainer.
         translation_x=transform.position.x-startPosition.x;
         translation_z=transform.position.z-startPosition.z; 
	 
	 }
	 yield return null;
	 
	  }
	 // Releasing the button ends the loop and destroys this object.
	 Destroy (gameObject);
	yield return 0;
	}

public void Start () {
	 mainCamera=(Camera)FindObjectOfType(typeof(Camera));
	mainCamera.GetComponent<drawWireframes>().clear();
	standContainer=GameObject.Find("standContainer");
		// Without an object named standContainer, Update moves nothing.
		if (standContainer!=null) {
	stc_startpos=standContainer.transform.position;
		}
	}

public void Update ()  {
		if (standContainer!=null) {
		 var position=standContainer.transform.position;
		 // Snaps standContainer to a 0.015 grid, starting from its start position plus the drag
		 // offset. For example, start 0 and offset 0.1 give 0.1/0.015 ≈ 6.67, which rounds to 7,
		 // so x = 0.105.
		 position.x=0.015f*Mathf.Round((stc_startpos.x+translation_x)/0.015f);
		 standContainer.transform.position=position;
		 position=standContainer.transform.position;
 position.z=0.015f*Mathf.Round((stc_startpos.z+translation_z)/0.015f);
		 standContainer.transform.position=position;

		}
     }

}
