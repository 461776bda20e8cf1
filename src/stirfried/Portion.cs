/*
 * Sets a portion's local pose and rigidbody settings back to fixed defaults when Unity calls
 * Reset. The editor does this when the component is added or reset.
 */
using UnityEngine;

namespace jargon.stirfried
{
  [RequireComponent(typeof(Rigidbody))]
  public class Portion : MonoBehaviour
  {
    void Reset()
    {
      _Reset();
    }

    void _Reset()
    {
      Debug.Log("Portion._Reset");

      transform.localPosition = Vector3.zero;
      transform.localRotation = Quaternion.identity;

      rigidbody.mass = 2.5f;
      rigidbody.drag = 1f;
      rigidbody.angularDrag = 0.05f;
			rigidbody.useGravity = true;
			rigidbody.isKinematic = false;
      rigidbody.interpolation = RigidbodyInterpolation.None;
      rigidbody.collisionDetectionMode = CollisionDetectionMode.Discrete;
      rigidbody.constraints = RigidbodyConstraints.None;
    }
  }
}
