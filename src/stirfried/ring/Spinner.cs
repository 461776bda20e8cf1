/*
 * Turns its object each frame to face the camera Ring published.
 */
using UnityEngine;

namespace jargon.stirfried.ring
{
  public class Spinner : MonoBehaviour {
    void LateUpdate() { _LateUpdate(); }
    private void _LateUpdate() {
      transform.LookAt( Ring.staticRingCamera.transform );
    }
  }
}
