/*
 * Ad event callbacks; only a load failure carries an error string, and the rest take an optional
 * string that defaults to empty.
 */
namespace jargon.unity.x.amazonads
{
	public interface IAmazonAdListener
	{
		void AdLoaded (string dummy = "");

		void AdLoadFailed (string error);

		void AdClosed (string dummy = "");

		void AdExpanded (string dummy = "");

		void AdCollapsed (string dummy = "");
	}
}
