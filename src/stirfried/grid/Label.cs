/*
 * Clears the TextMesh on this GameObject when it starts, so it begins blank.
 */
using UnityEngine;
using jargon.unity.x;

namespace jargon.stirfried.grid {
public class Label : MonoBehaviour {
    void Start () {_Start();}

    private void _Start()
    {
        GetComponent<TextMesh>().text = string.Empty;
    }
}
}
