using UnityEngine;

namespace jargon.stirfried
{
  /// <summary>
  /// What DnD reports when a dragged object is released: the object picked up and the one it was
  /// dropped on, or none.
  /// </summary>
  public class Drop : ScriptableObject
  {
    public GameObject source;
    public GameObject target;
  }
}
