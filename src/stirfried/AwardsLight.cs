/*
 * Orbits this object on an ellipse around orbitPoint's current position each frame, offset -3 in
 * z; transforms are cached in Start, so orbitPoint must be set by then.
 */
using UnityEngine;

namespace jargon.stirfried 
{
	public class AwardsLight : MonoBehaviour 
	{
	public float radiusA = 5.0f;
	public float radiusB = 10.0f;
	public float speed = 1.0f;
	public GameObject orbitPoint;

	private float angle = 0.0f;
	
	private Transform lightTransform;
	private Transform pointTransform;



	void Start () 
	{
		_Start ();	
	}
	
	void Update () 
	{
		_Update ();
	}

	private void _Start () 
	{
		lightTransform = transform;
		pointTransform = orbitPoint.transform;
	}
	
	private void _Update () 
	{
		// speed is radians per second.
		angle += speed * Time.deltaTime;
		float x = radiusA * Mathf.Cos (angle);
		float y = radiusB * Mathf.Sin (angle);
		lightTransform.position = pointTransform.position + new Vector3 (x, y, -3.0f);
	}
  }
}
