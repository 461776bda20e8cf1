/*
 * Holds alternative sprites for one item, indexed by TYPE_SINGLE or TYPE_BAGGED.
 */
using UnityEngine;

namespace jargon.stirfried.grid {
public class MultiAvatar : MonoBehaviour {

    public static readonly int TYPE_SINGLE = 0;
    public static readonly int TYPE_BAGGED = 1;

    public Sprite[] sprites;

    public Sprite getSprite(int type) {
        if (sprites != null && sprites.Length > 0) {
            // A type past the end falls back to sprite 0; an empty or null array gives null.
            if (type < sprites.Length) {
                return sprites[type];
            } else {
                return sprites[0];
            }
        }
        return null;
    }
}
}
