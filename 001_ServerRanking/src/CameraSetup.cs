using UnityEngine;

public class CameraSetup : MonoBehaviour
{
	private UICamera uiCamera;
	
	//mouse related
	private Vector3 lastMousePosition;
	private const float TIME_TO_WAIT_FOR_MOUSE_MOVEMENT = 0.1f;
	private float timeSinceLastMouseMovement;
	
	void Awake ()
	{
		uiCamera = GetComponent<UICamera> ();
		//start with mouse input enabled
		uiCamera.useTouch = false;
		uiCamera.useMouse = true;
		
		lastMousePosition = Input.mousePosition;
	}
	
	void Update ()
	{
		// Read before the touch check so lastMousePosition stays current in every branch.
		float distance = Vector3.Distance (lastMousePosition, Input.mousePosition);
		lastMousePosition = Input.mousePosition;
		
		if (Input.touchCount > 0) {
			if (!uiCamera.useTouch) {
				//start using touches if we have any touches
				uiCamera.useTouch = true;
				uiCamera.useMouse = false;
			}
		} else if (distance > 0) {
			// Any mouse movement restarts the 0.1 s idle window.
			timeSinceLastMouseMovement = TIME_TO_WAIT_FOR_MOUSE_MOVEMENT;
			if (!uiCamera.useMouse) {
				//switch to mouse as soon as the mouse moves
				uiCamera.useTouch = false;
				uiCamera.useMouse = true;
				uiCamera.SetHoverEnable(false);
			}
		} else {
			// Switches to touch only after the mouse has been still for 0.1 s with no button held,
			// so a drag is not cut off.
			if (timeSinceLastMouseMovement < 0 && 
				!uiCamera.useTouch && 
				!Input.GetMouseButton(0) && 
				!Input.GetMouseButton(1)) {
				//if the mouse has not moved for a short while and no mouse button is down then select as touch
				uiCamera.useTouch = true;
				uiCamera.useMouse = false;
				uiCamera.SetHoverEnable(false);
			}
			timeSinceLastMouseMovement -= Time.deltaTime;
		}
	}
}
