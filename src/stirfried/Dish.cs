/*
 * Holds a dish's rating, comment and title; ToString prints them with the object name.
 */
using UnityEngine;

namespace jargon.stirfried
{
public class Dish : MonoBehaviour
{ 
    public float dishRating;
    public string comment;
    public string title;

    public override string ToString ()
    {
        return "Dish<" + base.name + "," + title + "," + dishRating + ">";
    }

}
}
