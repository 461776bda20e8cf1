/*
 * Drag-and-drop driven by a caller that calls grab, then drag every frame, then drop. grab
 * raycasts the drag-source layer from each camera to find a pending object under the pointer.
 * After a 0.25 s hold with the pointer still, drag clones that object and then moves the clone
 * along the pointer ray. drop raycasts the drop-target layer from the main camera. It reports the
 * source and target to the broadcaster as a Drop, then destroys the clone.
 */
using System;
using UnityEngine;

using jargon.stirfried;
using jargon.stirfried.ring;

namespace jargon.stirfried
{
public class DnD
{
    public interface Broadcaster
    {
        void onDrop(Drop drop);
    }

    /// <summary>
    /// Raycasts use these layers as bitmasks: 1&lt;&lt;8 for sources and 1&lt;&lt;9 for targets.
    /// </summary>
    private const int DRAGSOURCELAYER=8;
    private const int DROPTARGETLAYER=9;

    private readonly bool debug;

    /// <summary>
    /// Optional; with no broadcaster set, drops happen but are not reported.
    /// </summary>
    private Broadcaster broadcaster = null;
    private GameObject source = null;
    private Transform pending = null;
    /// <summary>
    /// The time after which a pending grab becomes a drag.
    /// </summary>
    private float grabbed = 0;
    private Vector3 downv = new Vector3(0,0,0);
    private Vector3 upv = new Vector3(0,0,0);
    /// <summary>
    /// dragscale sets the clone's uniform scale; dragz sets how far along the pointer ray the clone
    /// is held.
    /// </summary>
    private float dragscale;
    private float dragz;

	public DnD ()
    {
        
    }
    
    public void setBroadcaster(Broadcaster _broadcaster)
    {
        this._setBroadcaster(_broadcaster);
    }
    
    public void setDragScale(float _dragscale)
    {
        this._setDragScale(_dragscale);
    }
    
    public void setDragZ(float _dragz)
    {
        this._setDragZ(_dragz);
    }

    public void grab()
    {
        this._grab();
    }
    
    public void drag()
    {
        this._drag();
    }

    public void drop()
    {
        this._drop();
    }

    private void _setBroadcaster(Broadcaster _broadcaster)
    {
        this.broadcaster = _broadcaster;
    }
    
    private void _setDragScale(float _dragscale)
    {
        this.dragscale = _dragscale;
    }
    
    private void _setDragZ(float _dragz)
    {
        this.dragz = _dragz;
    }

    private void _grab()
    {
        this.pending = null;
        this.source = null;
        // Every camera is tested, so a hit from a later camera replaces an earlier one.
        foreach (Camera camera in Camera.allCameras)
        {
            Ray ray = camera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            int mask = 1<<DRAGSOURCELAYER;
            if (Physics.Raycast(ray, out hit, Mathf.Infinity, mask))
            {
                if(debug) Debug.Log("DnD._grab HIT " + hit.transform.name + " " + camera);
                pending = hit.transform;
                this.downv.x = Input.mousePosition.x;
                this.downv.y = Input.mousePosition.y;
                this.grabbed = Time.time + 0.25f;
            }
        }
    }

    private void _drag()
    {
        if(this.pending != null)
        {
            // Before the hold time passes, drag does nothing; after it, one check either starts
            // the drag or cancels it.
            if (Time.time > grabbed)
            {
                upv.x = Input.mousePosition.x;
                upv.y = Input.mousePosition.y;
                // Both vectors keep z at 0, so this is screen distance in pixels; any movement of
                // 0.25 px or more (for example 3 px) cancels the drag.
                float dist = Vector3.Distance(downv,upv);
                if(dist < 0.25f)
                {
                    this.source = this.clone(this.pending);
                    this.pending = null;
                    if(debug) Debug.Log("DnD._drag " + this.source);
                }
                else
                {
                    this.source = null;
                    this.pending = null;                
                }
            }
        }
        else if (this.source != null)
        {
            // Once the clone exists, each drag call moves it to the pointer.
            this.move(this.source.transform);
        }
    }
    
    private void _drop()
    {
        // Nothing is dropped unless the hold completed and a clone was made; a hold still
        // pending ends here.
        this.pending = null;
        if (this.source == null) return;
        try
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            int mask = 1<<DROPTARGETLAYER;
            if (Physics.Raycast(ray, out hit, Mathf.Infinity, mask))
            {
                if(debug) Debug.Log("DnD._drop " + this.source.name + " HIT " + hit.transform.name);
                // A miss still reports, with a null target and the name "DropNoTarget".
                this.broadcast(this.source,hit.transform.gameObject);
            }
            else
            {
                this.broadcast(this.source,null);
            }
        }
        catch(Exception x)
        {
            Debug.Log(x);
        }
        // The clone is destroyed even if broadcasting threw. Destroy takes effect after the
        // current frame, so onDrop can still use source during the call.
        GameObject.Destroy(this.source);
        this.source = null;
    }
    
    private void broadcast(GameObject _source,GameObject _target)
    {
        Broadcaster br = this.broadcaster;
        if (br != null)
        {
            // A new Drop ScriptableObject is created for each drop and named after its target.
            Drop drop = ScriptableObject.CreateInstance (typeof(Drop)) as Drop;
            drop.name = (_target != null) ? _target.name : "DropNoTarget";
            drop.source = _source;
            drop.target = _target;
            br.onDrop(drop);
        }
    }

    private GameObject clone(Transform transform)
    {
        GameObject go = null;
        try
        {
            // The clone starts at the original's position and rotation, then is rescaled and
            // detached from any parent.
            go = GameObject.Instantiate(transform.gameObject,transform.position,transform.rotation) as GameObject;
            go.transform.localScale = new Vector3(this.dragscale,this.dragscale,this.dragscale);
            go.transform.parent = null;
            jargon.stirfried.ring.Avatar avatar = go.GetComponent<jargon.stirfried.ring.Avatar>();
            if (avatar != null)
            {
                avatar.setBillboard (false);
            }
            if(debug) Debug.Log("clone " + go + " " + go.transform.position.z);
        }
        catch(UnityException x)
        {
            UnityEngine.Debug.Log(x);
        }
        // Returns null if instantiation threw, which leaves source null so drag and drop do
        // nothing.
        return go;
    }
    
    private void move(Transform transform)
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        // The clone sits dragz units from the main camera along the pointer ray and turns to face
        // the camera.
        Vector3 point = ray.GetPoint(this.dragz);
        transform.position = point;
        transform.LookAt(Camera.main.transform);
    }

}
}
