/*
 * Drives a spinning ring of Nub children that shows a list of BindingUnits. Spinning rotates the
 * ring and sets the direction from the sign of the angle. Each nub that becomes active is given
 * the next unit index, one below the front of the queue when moving forward or one above the back
 * when moving backward, wrapping at the ends. Each newly indexed nub is rebound to its unit,
 * loading the unit's avatar through Inventory only when the id or version changed. Focus changes
 * on nubs are reported to a listener with the matching unit.
 */
using UnityEngine;
using System.Collections.Generic;
using jargon.unity.x;
using jargon.stirfried;

namespace jargon.stirfried.ring
{
  public class Ring : MonoBehaviour, Frame.Listener, Nub.Listener {
    /// <summary>
    /// Published at Start for Spinner objects to face; the last Ring to start sets it.
    /// </summary>
    public static Camera staticRingCamera = null;
    
    private const int FORWARD = 0;
    private const int BACKWARD = 1;
    public bool avatarBillboard = true;
    public float avatarScale = 1.0f;
    public float focusScale = 1.15f;
    public float cutoff = 10.0f;
    public float scale = 1.0f;
    // Show item names on nubs added while spinning backward
    public bool labels = false;
    public Camera ringCamera;
    private static bool debug = false;
    /// <summary>
    /// Active nubs in ring order; prefix reads the first and suffix the last to choose the next
    /// index.
    /// </summary>
    private readonly LinkedList<Nub> queue = new LinkedList<Nub>();
    private BindingUnit[] units = new BindingUnit[0];
    public Frame frame;
    private Listener listener;
    private int direction = 0;

    void Start() { _Start(); }

	void Update() { _Update(); }

	void LateUpdate() { _LateUpdate(); }

    #region Frame.Listener

    public void onSpin( Frame _frame, int degrees ) { _onSpin( degrees ); }

    #endregion Frame.Listener

    #region Nub.Listener
    public void onActivated( Nub nub ) { _onActivated( nub ); }
    public void onDeactivated( Nub nub ) { _onDeactivated( nub ); }
    public void onFocused( Nub nub ) { _onFocused( nub ); }
    public void onUnFocused( Nub nub ) { _onUnFocused( nub ); }
    #endregion Nub.Listener

    #region interface
    public void setListener( Listener _listener ) { _setListener( _listener ); }
    public void bind( List<BindingUnit> _units ) { _bind( _units ); }
    #endregion interface

    #region Implementation
    private void _Start() {
      staticRingCamera = this.ringCamera;
      frame.setListener( this );
      // Reconfigure the nubs
      Nub[] nubs = GetComponentsInChildren<Nub>();
      foreach( Nub nub in nubs ) {
        nub.setAvatarBillboard( avatarBillboard );
        nub.setAvatarScale( avatarScale );
        nub.setListener( this );
        nub.setFocusScale( focusScale );
        // Reposition
        Vector3 pos = nub.transform.localPosition;
        // Scales each nub's offset from the ring centre once at Start; a scale of 2 doubles every
        // distance.
        pos.x *= scale;
        pos.y *= scale;
        pos.z *= scale;
        nub.transform.localPosition = pos;
      }
      direction = FORWARD;
    }

    private void _Update() {
    }

    private void _LateUpdate() {
      // Nub.cutoff is static, so this sets the same value for every nub each frame.
      Nub.cutoff = cutoff;
    }

    private void _setListener( Listener _listener ) {
      listener = _listener;
    }

    /// <summary>
    /// Rebuilds from scratch: with the queue empty and the direction backward, nubs with ids 1 to 7
    /// take indices 0 to 6 in the order GetComponentsInChildren returns them, wrapping to 0 when
    /// there are fewer units.
    /// </summary>
    private void _bind( List<BindingUnit> _units ) {
      queue.Clear();
      units = ( _units != null ) ? _units.ToArray() : new BindingUnit[0];
      direction = BACKWARD;
      Nub[] nubs = GetComponentsInChildren<Nub>();
      foreach( Nub nub in nubs ) {
        if( nub.id >= 1 && nub.id <= 7 ) {
          _onActivated( nub );
        }
      }
    }

    private void _onSpin( int degrees ) {
      // Positive degrees count as backward, zero and negative as forward.
      if( degrees > 0 ) {
        direction = BACKWARD;
      } else {
        direction = FORWARD;
      }
      transform.Rotate( 0, degrees, 0 );
    }

    private void _onActivated( Nub nub ) {
      switch( direction ) {
        case FORWARD:
          prefix( nub );
          break;
        case BACKWARD:
          suffix( nub );
          break;
      }
      rebind( nub );
    }

    private void rebind( Nub nub ) {
      if( units == null || units.Length == 0 ) { return; }
      try {
        // A nub whose binding has the same id and version keeps its loaded avatar; otherwise the
        // avatar is cleared and reloaded for the unit's URL and version.
        BindingUnit unit = units[nub.getIndex()];
        BindingUnit binding = nub.getBinding();
        if( binding == null ||
            !unit.getID().Equals( binding.getID() ) ||
            unit.getVersion() != binding.getVersion() ) {
          if( debug ) { Debug.Log( "Ring.rebind cache " + nub.id + "  : " + unit.getID() ); }
          nub.setAvatar( null );
          nub.setBinding( unit );
          NubCallback cb = new NubCallback( nub );
          string url = unit.getURL();
          Inventory.instance.cache( this, cb, url, unit.getVersion() );
        } else {
          if( debug ) { Debug.Log( "Ring.rebind bound " + nub.id + " : " + unit.getID() ); }
        }
      } catch( System.Exception ex ) { Debug.Log( ex ); }
    }

    private void _onDeactivated( Nub nub ) {
      if( queue.Count == 0 ) { return; }
      queue.Remove( nub );
      nub.setLabel( string.Empty );
    }

    private void _onFocused( Nub nub ) {
      try {
        Listener listener = this.listener;
        if( units.Length > 0 && listener != null ) {
          BindingUnit unit = units[nub.getIndex()];
          listener.onFocused( this, unit );
        }
      } catch( System.Exception ex ) { Debug.Log( ex ); }
    }

    private void _onUnFocused( Nub nub ) {
      try {
        Listener listener = this.listener;
        if( units.Length > 0 && listener != null ) {
          BindingUnit unit = units[nub.getIndex()];
          listener.onUnFocused( this, unit );
        }
      } catch( System.Exception ex ) { Debug.Log( ex ); }
    }

    private void prefix( Nub nub ) {
      try {
        // Moving forward, the new nub goes before the first one: if the first has index 0, the new
        // index is -1, which wraps to the last unit.
        int index = ( queue.Count > 0 ) ? (queue.First.Value.getIndex() - 1) : 0;
        int first = 0;
        int last = Mathf.Max( units.Length - 1, 0 );
        if( index < first ) { index = last; }
        if( units.Length > 0 ) {
          // Forward nubs are always labelled with their index and unit label; backward ones only
          // when labels is set.
          nub.setLabel( index + " " + units[index].getLabel() );
        }
        nub.setIndex( index );
        queue.AddFirst( nub );
        if(debug) { dump( queue ); }
      } catch( System.Exception ex ) { Debug.Log( ex ); }
    }

    private void suffix( Nub nub ) {
      try {
        // Example: with 5 units and the last nub at index 4, the new index is 5, which wraps to 0.
        int index = ( queue.Count > 0 ) ? (queue.Last.Value.getIndex() + 1) : 0;
        int first = 0;
        int last = Mathf.Max( units.Length - 1, 0 );
        if( index > last ) { index = first; }
        if( units.Length > 0 ) {
          string tag = string.Empty;
          if( labels ) { tag = units[index].getLabel(); }
          nub.setLabel( tag );
        }
        nub.setIndex( index );
        queue.AddLast( nub );
        if(debug) { dump( queue ); }
      } catch( System.Exception ex ) { Debug.Log( ex ); }
    }

    private void dump( LinkedList<Nub> q ) {
      string s = string.Empty;
      foreach( Nub nub in q ) {
        s += nub + " ";
      }
      Debug.Log( s );
    }

    #endregion Implementation

    public interface Listener {
      void onFocused( Ring ring, BindingUnit unit );
      void onUnFocused( Ring ring, BindingUnit unit );
    }

    private class NubCallback : Inventory.Callback {
      private readonly Nub nub;
      public NubCallback( Nub _nub ) {
        nub = _nub;
      }
      public void onCompleted( Inventory _inventory, Object o ) {
        if( debug ) { Debug.Log( "Ring.NubCallback " + nub + " " + o ); }
        nub.setAvatar( o );
      }
      public void onFailed( Inventory _inventory) {
        Debug.Log( "NubCallback.onFailed" );
        // Unbound, so the next rebind loads it again.
        nub.setBinding( null );
      }
    }
  }
}
