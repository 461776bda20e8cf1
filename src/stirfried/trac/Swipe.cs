/*
 * Turns held arrow keys and horizontal mouse drags on this object's collider into forward and
 * backward calls on one registered listener. Right arrow or a rightward drag calls onForward, and
 * left arrow or a leftward drag calls onBackward. Held keys call on every frame, and nothing is
 * sent while no listener is set.
 */
using UnityEngine;
using jargon.unity.x;

namespace jargon.stirfried.trac
{
  public class Swipe : MonoBehaviour
  {
    public interface Listener
    {
      void onForward(Swipe swipe);
      void onBackward(Swipe swipe);
    }
    
    private Listener listener;
    
    private float prevmx;

    void Start()
    {
      _Start();
    }
    
    void Update()
    {
      _Update();
    }
    
    void OnMouseDrag()
    {
      _OnMouseDrag();
    }
    
    private void _Start()
    {
    }
    
    private void _Update()
    {
      if(Input.GetKey(KeyCode.LeftArrow))
      {
        backward();
      }
      if(Input.GetKey(KeyCode.RightArrow))
      {
        forward();
      }
    }
    
    public void setListener(Listener _listener)
    {
      _setListener(_listener);
    }
    
    private void _setListener(Listener _listener)
    {
      listener = _listener;
    }
    
    private void _OnMouseDrag()
    {
      float mx = Input.mousePosition.x;
      Listener _listener = listener;
      if(_listener!=null)
      {
        // Compares with the x of the previous drag frame, and equal positions send nothing. prevmx
        // changes only during drags, so the first frame of a new drag compares with where the last
        // drag ended, or with 0 before any drag.
        if(prevmx<mx)
        {
          forward();
        }
        else
        if(prevmx>mx)
        {
          backward();
        }
      }
      // Updated even without a listener, so a listener set mid-drag starts from the current
      // position.
      prevmx = mx;
    }
    
    private void forward()
    {
      Listener _listener = listener;
      if(_listener!=null) 
        _listener.onForward(this);
    }
    
    private void backward()
    {
      Listener _listener = listener;
      if(_listener!=null) 
        _listener.onBackward(this);
    }
  }
}
