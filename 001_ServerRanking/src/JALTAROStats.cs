/*
 * Tracks managed memory and frame rate in Update and shows them in a box in the top-left quarter
 * of the screen. Update samples the GC heap size every frame, notes each new generation-0
 * collection, and measures an allocation rate on roughly 0.3-second windows and an update rate on
 * windows over one second. OnGUI formats those fields plus the screen size, a zoom camera's view
 * and a fresh heap reading.
 */
using System;
using System.Text;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class JALTAROStats : MonoBehaviour
{
	public static string debug0 = string.Empty;
	private float lastCollect = 0;
	private float lastCollectNum = 0;
	private float collectDelta = 0;
	private float lastDeltaTime = 0;
	private int allocRate = 0;
	private int lastAllocMemory = 0;
	/// <summary>
	/// Starts far in the past so the first Update takes an allocation sample at once.
	/// </summary>
	private float lastAllocSet = -9999;
	
	private int allocMem = 0;
	private int collectAlloc = 0;
	private int peakAlloc = 0;

    private int updateCount = 0;
    private float lastTime = 0;
    private float fps;

    public void Update()
    {
        ++updateCount;

        // Collection delta counting
        int collCount = System.GC.CollectionCount(0);
        if (lastCollectNum != collCount)
        {
            lastCollectNum = collCount;
            collectDelta = Time.realtimeSinceStartup - lastCollect;
            lastCollect = Time.realtimeSinceStartup;
            lastDeltaTime = Time.deltaTime;
            // allocMem still holds the previous frame's reading here, since it is refreshed below,
            // so this records the heap size last seen before the collection was noticed.
            collectAlloc = allocMem;
        }
        allocMem = (int)System.GC.GetTotalMemory(false);
        peakAlloc = allocMem > peakAlloc ? allocMem : peakAlloc;

        // Determine allocation rate for current
        float timeSinceStart = Time.realtimeSinceStartup;
        if (timeSinceStart - lastAllocSet > 0.3f)
        {
            int delta = allocMem - lastAllocMemory;
            lastAllocMemory = allocMem;
            lastAllocSet = Time.realtimeSinceStartup;
            // A drop means memory was collected; the rate is then left at its last value. The
            // figure is bytes per sample window, not per second.
            if (delta >= 0)
            {
                allocRate = delta;
            }
        }

        if (timeSinceStart - lastTime > 1) // Calc per second
        {
            // Example: 61 updates over 1.02 seconds give about 59.8.
            fps = updateCount / (timeSinceStart - lastTime);
            updateCount = 0;
            lastTime = timeSinceStart;
        }
    }

    public void OnGUI()
    {
        StringBuilder sb = new StringBuilder();

        sb.Append("Currently allocated\t\t");
        // Divides by 1,000,000, so figures are decimal megabytes.
        sb.Append((allocMem / 1000000.0F).ToString("0"));
        sb.Append("mb");
        sb.Append("\n");

        sb.Append("Peak allocated\t\t\t");
        sb.Append((peakAlloc / 1000000.0F).ToString("0"));
        sb.Append("mb (last collect ");
        sb.Append((collectAlloc / 1000000.0F).ToString("0"));
        sb.Append(" mb)");
        sb.Append("\n");

        sb.Append("Allocation rate\t\t\t");
        sb.Append((allocRate / 1000000.0F).ToString("0.0"));
        sb.Append("mb");
        sb.Append("\n");

        sb.Append("Collection freq.\t\t\t");
        sb.Append(collectDelta.ToString("0.00"));
        sb.Append("s");
        sb.Append("\n");

        sb.Append("Last collect delta\t\t");
        sb.Append(lastDeltaTime.ToString("0.000"));
        sb.Append("s (");
        sb.Append((1.0f / lastDeltaTime).ToString("0.0"));
        sb.Append(" fps)");
        sb.Append("\n");
        
        sb.Append("FPS\t\t\t\t\t\t");
        sb.Append(fps.ToString("0.0") + " fps");
        sb.Append("\n");

        sb.Append("Screen Size\t\t\t\t");
        sb.Append(string.Empty + Screen.width + " x " + Screen.height + " (" + Screen.dpi.ToString("0.0") + ")");
        sb.Append("\n");

        sb.Append("Zoom Camera\t\t\t\t");
        // Searched on every OnGUI call; the line stays empty when no such component exists, and
        // the found object is assumed to carry a Camera.
        JALTAROZoomCamera zoomCam = FindObjectOfType(typeof(JALTAROZoomCamera)) as JALTAROZoomCamera;
        if (zoomCam != null)
        {
            sb.Append(string.Empty + zoomCam.GetComponent<Camera>().pixelWidth + " x " + zoomCam.GetComponent<Camera>().pixelHeight + " (" + zoomCam.GetComponent<Camera>().orthographicSize.ToString("0.0") + ")");
        }
        sb.Append("\n");

        sb.Append("TotalMemory : ");
        sb.Append(System.GC.GetTotalMemory(false) / 1000000.0f);
        sb.Append("MB\n");

        GUI.Box(new Rect(5, 5, Screen.width / 4 - 10, Screen.height / 4 - 10), sb.ToString(), new GUIStyle(GUI.skin.GetStyle("Box")) { fontSize = 10, alignment = TextAnchor.MiddleLeft });
    }
}
