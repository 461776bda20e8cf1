/*
 * Contract for an item that exposes an id, an integer version, a label and a URL.
 */
namespace jargon.stirfried
{
	public interface BindingUnit
    {
        string getID ();
        int getVersion ();
        string getLabel ();
        string getURL ();
    }
}
