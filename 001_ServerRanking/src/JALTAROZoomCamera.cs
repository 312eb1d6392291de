using UnityEngine;

// Marks the camera that zooms the game view; the stats overlay reads its Camera.
public class JALTAROZoomCamera : MonoBehaviour
{
}
