/*
 * Keeps Model.cooking in step with what is inside this object's trigger volume. When a collider
 * enters, the Ingredient on its parent is added and Model is marked modified. When a collider
 * exits, that Ingredient is removed. Additions are ignored while the static cookenabled is false,
 * which Cook clears at start and sets on the first focused ingredient. Removals are not gated.
 */
using UnityEngine;
using System;
using jargon.stirfried;
using jargon.unity.x;


namespace jargon.stirfried
{
    public class Cooking : MonoBehaviour
    {
        /// <summary>
        /// Static, so it is shared by every Cooking instance and outlives scene loads; it must be
        /// reset each time the scene starts.
        /// </summary>
        public static bool cookenabled = false;
        
        private static readonly bool debug = false;

        void Awake ()
        {
            _Awake ();
        }

        void Start ()
        {
            _Start ();
        }
        
        void Update()
        {
            _Update();
        }
        
        void OnTriggerEnter (Collider other)
        {
            _OnTriggerEnter (other);
        }
        
        void OnTriggerExit (Collider other)
        {
            _OnTriggerExit (other);
        }
        

    /* ============================== */
    
        private void _Awake ()
        {
            Model.instance.cooking.Clear();
        }

        private void _Start ()
        {
            // Start resets the flag and clears the list again after Awake.
            cookenabled = false;
            Model.instance.cooking.Clear();
        }

        private void _Update()
        {
        }
        
        private void _OnTriggerEnter (Collider other)
        {
            if (!cookenabled)
            {
                return;
            }
            try
            {
                // The Ingredient is looked up on the collider's parent only, so a collider with no
                // parent is ignored.
                Ingredient I = (other.transform.parent != null) ? other.transform.parent.GetComponent<Ingredient>() : null;
                if (I != null)
                {
                    if (debug) Debug.Log ("+ COOKING " + I.nomenclature);
                    Model.instance.cooking.Add(I);
                    Model.instance.modified();
                }
            }
            catch (Exception x)
            {
                Debug.Log (x);
            }
        }
        
        private void _OnTriggerExit (Collider other)
        {
            try
            {
                // Exit is not gated by cookenabled, so items leaving the volume are always
                // removed.
                Ingredient I = (other.transform.parent != null) ? other.transform.parent.GetComponent<Ingredient>() : null;
                if (I != null)
                {
                    if (debug) Debug.Log ("- COOKING " + I.nomenclature);
                    Model.instance.cooking.Remove(I);
                    Model.instance.modified();
                }
            }
            catch (Exception x)
            {
                Debug.Log (x);
            }
        }

}
}
