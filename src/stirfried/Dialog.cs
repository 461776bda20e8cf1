/*
 * Shows and hides a dialog by switching its DUI object on and off; both methods are virtual.
 */
using UnityEngine;

namespace jargon.stirfried
{
public class Dialog : MonoBehaviour
{	

    public GameObject DUI;
    
	void Start ()
    {
	}
	

    public virtual void DialogOpen ()
    {
        DUI.SetActive(true);
    }
    
    public virtual void DialogClose ()
    {
        DUI.SetActive(false);
    }
    
}
}
