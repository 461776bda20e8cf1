/*
 * Makes a clickable object act as a button: pressing scales it by sx, sy and sz, and releasing
 * while still pressed restores its scale and reports the object's name to one broadcaster shared
 * by every Command. Moving the pointer off cancels the press, so no command is sent.
 */
using UnityEngine;

namespace jargon.stirfried 
{
	public class Command : MonoBehaviour 
	{
	public float sx = 1.05f;
	public float sy = 1.05f;
	public float sz = 1.05f;

	private Vector3 normalscalevector;
	private Vector3 hilitescalevector;
	private bool hilited = false;

	private static bool debug = false;

	private static Broadcaster broadcaster = null;
	
	void Start () {
		  _Start ();	
		}
		
	void Update () {
		}
		
	void OnMouseDown () {
		  _OnMouseDown ();
		}
		
	void OnMouseUp () {
		  _OnMouseUp ();
		}
		
	void OnMouseExit () {
		  _OnMouseExit ();
		}
		
		public static void setBroadcaster(Broadcaster _broadcaster) {
		  _setBroadcaster(_broadcaster);
		}
		
	private void _Start() {
			// Captured once here and restored on release or exit, so scale changes made elsewhere
			// are lost then.
			normalscalevector = transform.localScale;
			// For example, (2,2,2) with the default 1.05 factors gives (2.1,2.1,2.1).
			hilitescalevector = new Vector3(normalscalevector.x * sx, normalscalevector.y * sy, normalscalevector.z * sz);
		}
		
		private void _OnMouseDown() {
		  if(debug) Debug.Log("Command._OnMouseDown " + name);
			transform.localScale = hilitescalevector;
			hilited = true;
		}
		
		private void _OnMouseUp() {
		  if(debug) Debug.Log("Command._OnMouseUp " + name + " " + hilited);
			if(hilited)
				_invoke();
			transform.localScale = normalscalevector;
			hilited = false;
		}

	private void _OnMouseExit () {
	  if(debug) Debug.Log("Command._OnMouseExit " + name + " " + hilited);
			transform.localScale = normalscalevector;
			hilited = false;
		}
		
		private void _invoke() {
		  if(debug) Debug.Log("Command._invoke " + name);
		  Broadcaster b = broadcaster;
			// Without a broadcaster set, the click is dropped.
			if(b != null) b.onCommand(name);
		}
		
		private static void _setBroadcaster(Broadcaster _broadcaster) {
			broadcaster = _broadcaster;
			if(debug) Debug.Log("Command._setBroadcaster: " + broadcaster);
		}

		
		public interface Broadcaster 
		{
		  void onCommand(string name);
		}
	}
	
}
