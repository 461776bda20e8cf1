namespace jargon.stirfried.facebook
{	
	// Model data to encapsulate notions surrounding sharing
	public class FBShare
	{
		public string shareheader = string.Empty;
		public string sharecaption = string.Empty;
		public string shareimageurl = string.Empty;
		public string shareuser = string.Empty;
		public string sharelink = string.Empty;
	}
}
