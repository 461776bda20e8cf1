/*
 * Turns collider enter and exit events on this object into focus and unfocus calls on a single
 * listener; with no listener set, the events are ignored.
 */
using UnityEngine;

namespace jargon.stirfried.ring
{
  public class Trigger : MonoBehaviour {
    private Listener listener;
    public interface Listener {
      void onFocused( Trigger _trigger );
      void onUnFocused( Trigger _trigger );
    }
    public void setListener( Listener _listener ) { _setListener( _listener ); }
    void OnTriggerEnter( Collider other ) { _OnTriggerEnter( collider ); }
	void OnTriggerExit( Collider other ) { _OnTriggerExit( collider ); }
    private void _OnTriggerEnter( Collider other ) {
      // Copied to a local so the check and the call use the same reference.
      Listener listener = this.listener;
      if( listener != null ) { listener.onFocused( this ); }
    }
    private void _OnTriggerExit( Collider other ) {
      Listener listener = this.listener;
      if( listener != null ) { listener.onUnFocused( this ); }
    }
    private void _setListener( Listener _listener ) {
      listener = _listener;
    }
  }
}
