/*
 * Pushes this object's rigidbody sideways on swipes, and forward or back when the prepared view is
 * shown or hidden. Swipe events only record a direction, and the next physics step applies it as
 * an impulse. It also spawns ingredient portions from inventory assets: bind asks Inventory to
 * cache each unit's asset, and every completed load spawns two portions stacked upward from
 * spawnY.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using jargon.unity.x;

namespace jargon.stirfried.trac
{
  public class Trac : MonoBehaviour, Swipe.Listener
  {
    public Transform front;
    public Swipe swipe;
    
    public float showSpeed = 50f;
    public float spawnY = 2.5f;
    public float spawnStep = 2.0f;

    /// <summary>
    /// Swipe impulses are fixed at 50 units along x in either direction; movev holds the one chosen
    /// by the latest swipe.
    /// </summary>
    private Vector3 forwardv = new Vector3(50,0,0), backwardv = new Vector3(-50,0,0), movev;
    private bool move;
    /// <summary>
    /// Height for the next spawned portion, starting at spawnY and rising by spawnStep per spawn.
    /// </summary>
    private float yy;
    //---UNITY---
    
    void Start()
    {
      _Start();
    }
    
    void Update()
    {
      _Update();
    }
    
    void FixedUpdate()
    {
      _FixedUpdate();
    }
    
    //---INTERFACE---
    
    public void onForward(Swipe _swipe)
    {
      _onForward(_swipe);
    }
    
    public void onBackward(Swipe _swipe)
    {
      _onBackward(_swipe);
    }
    
    public void ShowPrepared()
    {
      _ShowPrepared();
    }
    
    public void HidePrepared()
    {
      _HidePrepared();
    }
    
    public void bind(List<BindingUnit> _units)
    {
      _bind(_units);
    }
    
    //---IMPLEMENT---
    
    private void _Start()
    {
      // Registers as the swipe's listener when a Swipe is assigned; without one, only ShowPrepared
      // and HidePrepared move this object.
      if(swipe!=null)
        swipe.setListener(this);
        
      yy = spawnY;
    }
    
    private void _Update()
    {
    }
    
    private void _FixedUpdate()
    {
      // Applies at most one impulse per physics step. Several swipe calls between steps, such as a
      // held arrow key over several frames, collapse into one, and the flag is cleared every step.
      if(move)
        transform.rigidbody.AddForce(movev,ForceMode.Impulse);
      move = false;
    }
    
    private void _onForward(Swipe _swipe)
    {
      movev = forwardv;
      move = true;      
    }
    
    private void _onBackward(Swipe _swipe)
    {
      movev = backwardv;
      move = true;
    }
    
    private void _ShowPrepared()
    {
      front.gameObject.SetActive(false);
      // VelocityChange adds showSpeed to the z velocity regardless of mass; HidePrepared removes
      // the same amount, so a show followed by a hide cancels the added speed.
      transform.rigidbody.AddForce(new Vector3(0,0,showSpeed),ForceMode.VelocityChange);
    }
    
    private void _HidePrepared()
    {
      front.gameObject.SetActive(true);
      transform.rigidbody.AddForce(new Vector3(0,0,-showSpeed),ForceMode.VelocityChange);
    }
    
    private void _bind(List<BindingUnit> _units)
    {
      try
      {
      // An exception for any unit ends the loop, so units after it are not requested.
      foreach(BindingUnit unit in _units)
      {
        string url = unit.getURL();
        TracInventoryCallback oc = new TracInventoryCallback(this);
        Singleton<Inventory>.instance.cache(this,oc,url,unit.getVersion());
      }
      }
      catch(Exception e) 
      {
        Debug.Log(e);
      }
    }
    
    private void prepare(UnityEngine.Object o)
    {
      try
      {
        // Each spawn uses the current height and then raises it, so with the defaults portions
        // appear at y 2.5, 4.5, 6.5 and so on.
        Vector3 rp = new Vector3(0,yy,0);
        Quaternion rq = Quaternion.identity;
        GameObject go = UnityEngine.Object.Instantiate(o,rp,rq) as GameObject;
        Ingredient ii = go.GetComponent<Ingredient>();        
        // Only the portion is kept; the whole model is destroyed when present.
        if(ii.whole!=null)
          UnityEngine.Object.Destroy(ii.whole);
        GameObject partie = ii.portion;
        
        // The portion's rigidbody is normalised to discrete collision detection, to drag 1 when it
        // had none and to angular drag 0.05 when it had none, and each forced change is logged as
        // a warning.
        if(partie.rigidbody.collisionDetectionMode!=CollisionDetectionMode.Discrete)
        {
          partie.rigidbody.collisionDetectionMode = CollisionDetectionMode.Discrete;      
          Debug.Log("WARNING: PORTION FORCED TO COLLISION MODE "+partie.rigidbody.collisionDetectionMode);
        }
        partie.rigidbody.collisionDetectionMode = CollisionDetectionMode.Discrete;
        if(partie.rigidbody.drag==0)
        {
          partie.rigidbody.drag = 1;
          Debug.Log("WARNING: PORTION FORCED TO DRAG "+partie.rigidbody.drag);        
        }
        if(partie.rigidbody.angularDrag==0)
        {
          partie.rigidbody.angularDrag = 0.05f;
          Debug.Log("WARNING: PORTION FORCED TO ANGULAR DRAG "+partie.rigidbody.angularDrag);  
        }
        yy += spawnStep;
        
      }catch(Exception e) { Debug.Log(e); }
    }
    
    private class TracInventoryCallback : Inventory.Callback
    {
      private readonly Trac trac;
      public TracInventoryCallback(Trac _trac)
      {
        this.trac = _trac;
      }
      
      public void onCompleted(Inventory _inventory, UnityEngine.Object o)
      {
        // Each completed load spawns two copies of the asset, one spawnStep above the other.
        trac.prepare(o);
        trac.prepare(o);
      }
      public void onFailed(Inventory _inventory)
      {
        // A failed load is logged and nothing is spawned.
        Debug.Log("TracInventoryCallback.onFailed");
      }
    }
  }
}
