/*
 * Pans the parent transform by one-finger drag and pinch-zooms it, so the parent, not this object,
 * is moved and scaled. NGUI drag events drive panning, which is clamped to LimitRect in the
 * parent's local space when LimitXYEnable is set. Update handles pinch zoom around the touch
 * midpoint, clamped between MinZoom and MaxZoom. IsDragging follows the NGUI drag start and end
 * events.
 */
using System;
using UnityEngine;
using SelvanoLib.Unity;
using System.Runtime.CompilerServices;


public class KomaMover : MonoBehaviour
{
    [SerializeField]
    public bool Disable;
    [SerializeField]
    public bool DisableHorizontal;
    [SerializeField]
    public bool DisableVertical;
    [SerializeField]
    public bool DisableZoom;
    [SerializeField]
    public float MinZoom = 0.75F;
    [SerializeField]
    public float MaxZoom = 2F;
    [SerializeField]
    public bool LimitXYEnable;
    [SerializeField]
    public Rect LimitRect = new Rect();
    [NonSerialized]
    public bool IsDragging;
    private Vector2 center;
    /// <summary>
    /// Scale this script writes to the parent; it starts at 1 and is never read back from the
    /// parent.
    /// </summary>
    private float scl = 1f;
    /// <summary>
    /// -1 means no pinch is in progress; the first two-touch frame only records the distance.
    /// </summary>
    private float pinchLength = -1f;
    
    private void Start()
    {
        // NGUI drag events need a collider, so one is added when missing.
        if(GetComponent<BoxCollider>() == null)
        {
            NGUITools.AddWidgetCollider(gameObject);
        }
    }
    
    private void OnDragStart()
    {
        IsDragging = true;
    }

    private void OnDragEnd()
    {
        IsDragging = false;
    }

    private void OnDrag(Vector2 delta)
    {
        if(Disable)
        {
            return;
        }
        // Panning runs only with exactly one touch.
        if(Input.touchCount == 1)
        {
            // Turns the screen delta into world units by projecting the pointer with and without
            // the delta.
            Vector2 newpos = (Vector2)UICamera.currentCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x + delta.x, Input.mousePosition.y + delta.y, 0));
            Vector2 oldpos = (Vector2)UICamera.currentCamera.ScreenToWorldPoint(Input.mousePosition);
            Vector3 subpos = newpos - oldpos;
            transform.parent.position += new Vector3(DisableHorizontal ? 0 : subpos.x, DisableVertical ? 0 : subpos.y, 0);

            if(LimitXYEnable)
            {
                // LimitRect is centered on (x, y) with half-extents on each side, for example x=0
                // and width=200 keep local x within -100..100.
                float targetlocalx = transform.parent.localPosition.x;
                float targetlocaly = transform.parent.localPosition.y;
                bool changed = false;
                
                if(targetlocalx < LimitRect.x - LimitRect.width / 2.0F)
                {
                    targetlocalx = LimitRect.x - LimitRect.width / 2.0F;
                    changed = true;
                }
                else if(targetlocalx > LimitRect.x + LimitRect.width / 2.0F)
                {
                    targetlocalx = LimitRect.x + LimitRect.width / 2.0F;
                    changed = true;
                }

                if(targetlocaly < LimitRect.y - LimitRect.height / 2.0F)
                {
                    targetlocaly = LimitRect.y - LimitRect.height / 2.0F;
                    changed = true;
                }
                else if(targetlocaly > LimitRect.y + LimitRect.height / 2.0F)
                {
                    targetlocaly = LimitRect.y + LimitRect.height / 2.0F;
                    changed = true;
                }

                if(changed)
                {
                    transform.parent.localPosition = new Vector3(targetlocalx, targetlocaly, transform.parent.localPosition.z);
                }
            }
        }
    }

    private void Update()
    {
        if(Disable)
        {
            return;
        }
        ZoomUpdate();
    }

    private void ZoomUpdate()
    {
        if(Disable)
        {
            return;
        }
        if(DisableZoom)
        {
            return;
        }
        if(Input.touchCount > 1)
        {
            Touch touch0 = Input.GetTouch(0);
            Touch touch1 = Input.GetTouch(1);
            float oldlen = pinchLength;
            pinchLength = Vector2.Distance(touch0.position, touch1.position);
            center = (touch0.position + touch1.position) * 0.5F;
            if(oldlen != -1.0F)
            {
                Vector2 zoompos = (Vector2)UICamera.currentCamera.ScreenToWorldPoint(center);
                // Relative change in finger distance, for example 100 to 110 pixels gives 0.1,
                // which Zoom adds to scl.
                float scl = (pinchLength - oldlen) / oldlen;
                Zoom(zoompos, scl);
            }
        }
        else
        {
            pinchLength = -1;
        }
    }

    private void Zoom(Vector3 _wpos, float _addscale)
    {
        Vector3 originpos = transform.parent.position;
        Vector3 subpos = originpos - new Vector3(_wpos.x, _wpos.y, 0.0F);
        float beforescl = scl;
        float diffscale = _addscale;
        scl += diffscale;
        // Clamps scale to MinZoom..MaxZoom, so the adjustment below uses only the change actually
        // applied.
        if(scl < MinZoom)
        {
            scl = MinZoom;
        }
        else if(scl > MaxZoom)
        {
            scl = MaxZoom;
        }
        // Shifts the parent by half the applied scale change times its offset from the pinch
        // point, for example offset (100,0) and scale 1 to 1.1 moves x by 5.
        Vector3 adjust = subpos * (scl - beforescl) / 2.0F;
        transform.parent.localScale = new Vector3(scl, scl, 1.0F);
        transform.parent.position += new Vector3(DisableHorizontal ? 0 : adjust.x, DisableVertical ? 0 : adjust.y, 0); 
    }
}
