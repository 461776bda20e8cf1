/*
 * Displays a clickable grid cell that instantiates copies of a prefab as its children, arranges
 * and scales them according to the components the copies carry, and reports mouse presses to a
 * listener. setObject clears the previous children and builds new ones. setScale should be called
 * before setObject, since setObject multiplies each child's size by scale. setFocusScale derives
 * the highlight size from the scale that Start captured. setNormal and setHilite then switch the
 * avatar's own scale between those two stored sizes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using jargon.unity.x;

namespace jargon.stirfried.grid {
public class GridAvatar : MonoBehaviour {

    /// <summary>
    /// Receives press and release events: OnFocused fires on mouse down and OnUnFocused on mouse
    /// up, each passing this avatar.
    /// </summary>
    public interface Listener
    {
        void OnFocused(GridAvatar avatar);
        void OnUnFocused(GridAvatar avatar);
    }


    /// <summary>
    /// How many copies setObject instantiates. With more than one, the copies are scattered at
    /// random; with exactly one, the copy is either centred or kept at its prefab transform.
    /// </summary>
    public int numchildren = 1;

    /// <summary>
    /// Local scale captured in Start; setNormal restores it, and setFocusScale scales it to build
    /// hilite.
    /// </summary>
    private Vector3 normal;
    private Vector3 hilite;
    /// <summary>
    /// Factor applied to each child's local scale in setObject. It starts at 0, and an ingredient
    /// with a non-particulate portion overwrites it with 0.5 for that child, later children and
    /// later calls.
    /// </summary>
    private float scale;

    private Listener listener;

    /// <summary>
    /// The prefab last placed. It is set only after the loop finishes, so it stays null if o was
    /// null or building threw.
    /// </summary>
    private UnityEngine.Object obj; 
    private readonly List<GameObject> children = new List<GameObject>();

    /// <summary>
    /// Dish component of a single copy, if that copy had one; cleared together with the children.
    /// </summary>
    private Dish dish;

    void Start () {_Start();}

    public void setScale(float scale) {_setScale(scale);}
    public void setFocusScale(float scale) {_setFocusScale(scale);}
    public void setNormal() {_setNormal();}
    public void setHilite() {_setHilite();}
    public void setObject(UnityEngine.Object o) {_setObject(o);}
    public UnityEngine.Object getObject() {return obj;}
    public Dish getDish() {return dish;}
    public void SetListener(Listener listener) {this.listener = listener;}
    /// <summary>
    /// Unity calls OnMouseDown and OnMouseUp when the pointer presses or releases over this
    /// object's collider.
    /// </summary>
    void OnMouseDown () {_OnMouseDown();}
    void OnMouseUp () {_OnMouseUp();}


    private void _Start()
    {
        normal = transform.localScale;
        // Until setFocusScale runs, highlighting leaves the size unchanged.
        hilite = normal;
    }
    private void _setNormal()
    {
        transform.localScale = normal;
    }
    private void _setHilite()
    {
        transform.localScale = hilite;
    }
    private void _setScale(float _scale)
    {
        scale = _scale;
    }
    /// <summary>
    /// Multiplies each axis of normal, so it depends on the size captured in Start. For example,
    /// normal (1,2,1) with 1.2 gives hilite (1.2,2.4,1.2).
    /// </summary>
    private void _setFocusScale(float scale)
    {
        float x = normal.x * scale;
        float y = normal.y * scale;
        float z = normal.z * scale;
        hilite = new Vector3(x, y, z);
    }
    private void _setObject(UnityEngine.Object o)
    {
        // Old copies are removed first and obj and dish are reset, so a null o leaves the avatar
        // empty.
        clearChildren();
        try
        {
            if (o != null) {
                for (int i = 0; i < numchildren; i++)
                {
                    GameObject go = Instantiate(o) as GameObject;
                    Vector3 pos = go.transform.localPosition;
                    Quaternion rot = go.transform.localRotation;
                    Vector3 sca = go.transform.localScale;

                    children.Add(go);
                    go.transform.parent = transform;

                    if (numchildren > 1)
                    {
                        // Scatter range: each axis gets Random.value - 0.5, which lies in [-0.5,
                        // 0.5]. For two or three copies this is divided by 2, so they stay within
                        // 0.25 of the centre; four or more copies spread over the full 0.5.
                        float scaling = (numchildren < 4) ? 2 : 1;
                        go.transform.localPosition = new Vector3((((float) UnityEngine.Random.value) - 0.5f) / scaling,
                                                                                                (((float)UnityEngine.Random.value) - 0.5f) / scaling,
                                                                                                (((float)UnityEngine.Random.value) - 0.5f) / scaling);
                    }
                    else
                    {
                        go.transform.localPosition = Vector3.zero;
                        // A single copy is centred, unless it carries a Dish. In that case it
                        // keeps the transform it had when instantiated, and the break skips the
                        // rotation, sprite, ingredient and scaling steps below.
                        Dish d = go.GetComponent<Dish>();
                        if (d != null)
                        {
                            dish = d;
                            go.transform.localPosition = pos;
                            go.transform.localRotation = rot;
                            go.transform.localScale = sca;
                            break;
                        }
                    }

                    // Resets the world rotation, so copies do not inherit any rotation of this
                    // avatar.
                    go.transform.rotation = Quaternion.identity;

                    // The sprite follows the current scene: the bagged sprite in the Market, the
                    // single sprite anywhere else.
                    MultiAvatar avatar = go.GetComponent("MultiAvatar") as MultiAvatar;
                    if (avatar != null)
                    {
                        SpriteRenderer sr = go.GetComponent(typeof(SpriteRenderer)) as SpriteRenderer;
                        if (sr != null)
                        {
                            switch (Model.instance.currentScene)
                            {
                            case Model.Scenes.Market:
                                sr.sprite = avatar.getSprite(MultiAvatar.TYPE_BAGGED);
                                break;
                            case Model.Scenes.Pantry:
                                sr.sprite = avatar.getSprite(MultiAvatar.TYPE_SINGLE);
                                break;
                            default:
                                sr.sprite = avatar.getSprite(MultiAvatar.TYPE_SINGLE);
                                break;
                            }
                        }
                    }

                    Ingredient ing = go.GetComponentInChildren<Ingredient>();
                    if (ing != null)
                    {
                        // Searches upward from this avatar, not from the copy, for the owning Nub
                        // and hands it the ingredient's title.
                        Nub nub = GetComponentInParent<Nub>();
                        if (nub != null)
                        {
                            nub.ingtitle = ing.title;
                        }

                        // The whole model is destroyed unless it is the same object as the
                        // portion, so only the portion remains on display.
                        if (ing.whole != null && ing.whole != ing.portion)
                        {
                            Destroy(ing.whole);
                        }

                        if (ing.portion != null)
                        {
                            // The portion moves to the Default layer and its rigidbody is frozen
                            // on every axis, so physics cannot move or turn it inside the cell.
                            ing.portion.layer = LayerMask.NameToLayer("Default");
                            Rigidbody rb = ing.portion.GetComponentInChildren<Rigidbody>();

                            if (rb != null)
                            {
                                rb.constraints =
                                        RigidbodyConstraints.FreezePositionX |
                                        RigidbodyConstraints.FreezePositionY |
                                        RigidbodyConstraints.FreezePositionZ |
                                        RigidbodyConstraints.FreezeRotationX |
                                        RigidbodyConstraints.FreezeRotationY |
                                        RigidbodyConstraints.FreezeRotationZ;
                            }

                            // A particulate ingredient is shrunk to a third, centred and tilted
                            // back 60 degrees. The break then ends the loop, so no further copies
                            // are made and the scaling block below is skipped; obj is still
                            // recorded after the loop.
                            if (ing.particulate())
                            {
                                float f = 0.33f;
                                Vector3 v = go.transform.localScale;
                                v.x *= f;
                                v.y *= f;
                                v.z *= f;
                                go.transform.localScale = v;
                                go.transform.localPosition = Vector3.zero;
                                ing.portion.transform.Rotate(new Vector3(-60, 0, 0));
                                break;
                            }

                            ing.portion.transform.Rotate(new Vector3(55, 0, 0));
                            // Other portions tilt forward 55 degrees and set the shared scale to
                            // 0.5, which the block below then applies.
                            scale = 0.5f;
                        }
                    }

                    {
                        // Uniform scaling by scale. For example, a copy at local scale (2,2,2)
                        // with scale 0.5 ends at (1,1,1).
                        Vector3 v = go.transform.localScale;
                        v.x *= scale;
                        v.y *= scale;
                        v.z *= scale;
                        go.transform.localScale = v;
                    }
                }
                obj = o;
            }
        }
        catch (Exception e)
        {
            // Any failure is logged. Copies made before the failure stay attached, while obj
            // remains null.
            Debug.Log(e);
        }
    }
    /// <summary>
    /// Empties the avatar: resets dish and obj, destroys every copy, and blanks a SpriteRenderer
    /// found on this object or below it.
    /// </summary>
    private void clearChildren()
    {
        dish = null;
        obj = null;
        foreach (GameObject go in children)
        {
            Destroy(go);
        }
        children.Clear();
        SpriteRenderer sr = gameObject.GetComponentInChildren<SpriteRenderer>();
        if (sr != null)
        {
            sr.sprite = null;
        }
    }
    private void _OnMouseDown()
    {
        // Events are dropped while no listener is set.
        if (listener != null)
        {
            listener.OnFocused(this);
        }
    }
    private void _OnMouseUp()
    {
        if (listener != null)
        {
            listener.OnUnFocused(this);
        }
    }
}
}
