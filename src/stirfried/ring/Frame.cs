using UnityEngine;

namespace jargon.stirfried.ring
{

	/// <summary>
	/// Stays fixed in place like Focus, but turns keyboard and drag input into spin requests for
	/// the listener.
	/// </summary>
	public class Frame : MonoBehaviour
	{
		private readonly Fixed fix = new Fixed();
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
	
		void LateUpdate()
		{
			_LateUpdate();
		}
	
		void OnMouseDown()
		{
			_OnMouseDown();
		}
	
		void OnMouseDrag()
		{
			_OnMouseDrag();
		}
	
		void OnMouseUp()
		{
			_OnMouseUp();
		}

		
		public void setListener( Listener _listener)
		{
			_setListener(_listener);
		}	
	
		private void _Start()
		{
			fix.rotation = this.transform.rotation;
			fix.position = this.transform.position;
		}
	
		private void _Update()
		{
			this.transform.rotation = fix.rotation;
			this.transform.position = fix.position;
			
			if (Input.GetKey(KeyCode.LeftArrow))
			{
				// Arrow keys spin 3 per frame while held, three times the drag step.
				spin(3);
			}
			if (Input.GetKey(KeyCode.RightArrow))
			{
				spin(-3);
			}
		}
	
		private void _LateUpdate()
		{
			this.transform.rotation = fix.rotation;
			this.transform.position = fix.position;
		}

		private void _setListener( Listener _listener)
		{
			listener = _listener;
		}	

		private void _OnMouseDown()
		{
			// A drag measures from where it begins.
			prevmx = Input.mousePosition.x;
		}
		
		private void _OnMouseDrag()
		{
			float mx = Input.mousePosition.x;
			// A drag gives one step per frame, ignoring distance: right is -1, left is +1, and no
			// movement gives none. prevmx holds the previous frame's value, starting at the press.
			if ( prevmx < mx )
			{
				spin(-1);
			}
			else
			if ( prevmx > mx )
			{
				spin(1);
			}
			prevmx = mx;
		}
	
		private void _OnMouseUp()
		{
			// do nothing
		}
		
		private void spin( int s)
		{
			Listener l = listener;
			if (l != null)
			{
				l.onSpin(this,s);
			}
		}

		
		public interface Listener {
			void onSpin( Frame _frame, int degrees);
		};
		
		private class Fixed {
			public Quaternion rotation;
			public Vector3 position;
		}
	}
}
