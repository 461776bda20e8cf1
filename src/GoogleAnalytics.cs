using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Builds each Measurement Protocol hit as a form-encoded string and posts it with a WWW request
/// that is never awaited or read.
/// </summary>
public class GoogleAnalytics
{
	private string propertyID; 		// Will have the "UA-XXXXXXXX-Y" code
	private string bundleID; 		// Will have the "com.mycompany.myapp" bundle name etc..
	private string appName; 		// appname
	private string appVersion; 		// version number returned from the app
	private string screenRes; 		// screen size
	private string clientID; 		// unique user ID
	private string lang; 			// language
	private string url; 			// The url we write hit data to
	/// <summary>
	/// Appended unescaped to every hit, so any value must already be encoded and start with
	/// "&amp;", such as "&amp;key=value".
	/// </summary>
	private string agent; 			// extra parameters appended to every hit
	private Dictionary<string, string> headers; // request headers sent with every hit
	private MonoBehaviour m_mono;
	private bool AutoLogDeviceInfo = true; 	// Do you want device info?

	// Get our system parameters for use within the application
	public GoogleAnalytics(string _propertyID, string _appname,
		string _appid, string _version, MonoBehaviour _mono)
	{
		url			= "http://www.google-analytics.com/collect";
		screenRes  	= Screen.width + "x" + Screen.height; 	//  example Universal=ipad res: "1024x768";
		clientID 	= SystemInfo.deviceUniqueIdentifier;
		lang 		= Application.systemLanguage.ToString(); //  example (mac): "English"
	
		propertyID 	= _propertyID; 	// set the property id so that we can use it in this app
		appName 	= _appname; 	// the app name we will use to display in the system
		bundleID	= _appid; 		// The bundle id for the app so that we can see where everything originates
		appVersion  = _version; 	// The version so that we can check it's the latest one
		agent		= string.Empty; // We haven't got a value for this yet so set it to be empty at launch

		string the_agent = SystemInfo.operatingSystem;
		// Keeps the OS string from its first digit on, e.g. "iPhone OS 7.1.1" gives "7.1.1". The
		// string must contain a digit, or IndexOfAny returns -1 and Substring throws.
		the_agent = the_agent.Substring(the_agent.IndexOfAny(new char[]{'1','2','3','4','5','6','7','8','9','0'})); // 7.1.1

		headers = new Dictionary<string, string>();
			
		headers.Add("User-Agent","Mozilla/5.0 (iOS; U; CPU OS 7_0_0 like Mac OS X; en-us) AppleWebKit/531.21.10 (KHTML, like Gecko) Mobile/7B405");

		// These hits go out during construction, so every field used in the hit string must be
		// assigned above this point. The first argument lands in ec and the second in ea.
		if (AutoLogDeviceInfo) { // log device data
			LogEvent("DeviceType", "Stats", SystemInfo.deviceType.ToString(), 0);
			LogEvent("DeviceModel", "Stats", SystemInfo.deviceModel, 0);
			// Drops the last space-separated word, e.g. "iPhone OS 7.1.1" gives "iPhone OS". The
			// string must contain a space, or LastIndexOf returns -1 and Substring throws.
			LogEvent("OS", "Stats", SystemInfo.operatingSystem.Substring(0,SystemInfo.operatingSystem.LastIndexOf(' ')), 0);
			LogEvent("OSVersion", "Stats", the_agent, 0);
			LogEvent("Memory", "Stats", SystemInfo.systemMemorySize.ToString(), 0);
			LogEvent("CPU", "Stats", SystemInfo.processorType, 0);
			LogEvent("CPUCores", "Stats", SystemInfo.processorCount.ToString(), 0);
			LogEvent("GPU", "Stats", SystemInfo.graphicsDeviceName, 0);
			LogEvent("GPUMemory", "Stats", SystemInfo.graphicsMemorySize.ToString(), 0);			
		}	
	}

	public void StartSession()
	{
		// sc=start opens a new session for this cid. qt=2500 reports the hit as queued 2.5 seconds
		// ago. z is a random cache buster from 0 to 9,999,999.
		string str = ("v=1" +
						"&ul=" + lang +
						"&t=event" + // hit type
						"&sr=" + screenRes +
						"&an=" + WWW.EscapeURL(appName) +
		              	"&tid=" + propertyID +
		              	"&aid=" + bundleID +
		              	"&cid=" + WWW.EscapeURL(clientID) +
		              	"&av=" + appVersion +
						"&ec=Session&ea=SessionStart" +
						"&sc=start&qt=2500" //  session Control (takes "start" or "end") 
                        + agent
		              	+ ("&z=" + ((int)((UnityEngine.Random.value) * 10000000))).ToString());
		              
		new WWW(url, System.Text.Encoding.UTF8.GetBytes(str), headers);
	}

	public void EndSession()
	{
		// sc=end closes the session that StartSession opened for the same cid.
		string str = ("v=1" +
						"&ul=" + lang +
						"&t=event" + // hit type
						"&sr=" + screenRes +
						"&an=" + WWW.EscapeURL(appName) +
		              	"&tid=" + propertyID +
		              	"&aid=" + bundleID +
		              	"&cid=" + WWW.EscapeURL(clientID) +
		              	"&av=" + appVersion +
						"&ec=Session&ea=SessionEnd" +
						"&sc=end&qt=2500" // session control (takes "start" or "end")
							+ agent 
		              		+ ("&z=" + ((int)((UnityEngine.Random.value) * 10000000))).ToString());

		new WWW(url, System.Text.Encoding.UTF8.GetBytes(str), headers); // UnityEngine object
	}

	public void LogScreen(string title)
	{
		// Only the title is escaped here. The other caller-supplied parts are escaped inline.
		title = WWW.EscapeURL(title);
		string str = ("v=1" +
						"&ul=" + lang +
						"&t=screenview" + // hit type
						"&sr=" + screenRes +
						"&an=" + WWW.EscapeURL(appName) +
		              	"&tid=" + propertyID +
		              	"&aid=" + bundleID +
		              	"&cid=" + WWW.EscapeURL(clientID) +
		              	"&av=" + appVersion +
						"&cd=" + title+ 
						"&qt=2500"
						+ agent
						+ ("&z=" + ((int)((UnityEngine.Random.value) * 10000000))).ToString());

		new WWW(url, System.Text.Encoding.UTF8.GetBytes(str), headers);
	}

	/// <summary>
	/// category and label must not be null because .Length is read. When either is empty, its
	/// parameter is left out. When value is 0 or negative, ev is left out.
	/// </summary>
	public void LogEvent(string category, string action, string label = "", int value = 0)
	{
		action = WWW.EscapeURL(action);

		if (category.Length > 0)
		{
			category = "&ec=" + WWW.EscapeURL(category);
		}

		if (label.Length > 0) {
			label = "&el=" + WWW.EscapeURL(label);
		}

		string str2 = string.Empty;
		if (value > 0)
		{
			str2 = "&ev=" + value;
		}

		string str = ("v=1" +
						"&ul=" + lang +
						"&t=event" + // hit type
						"&sr=" + screenRes +
						"&an=" + WWW.EscapeURL(appName) +
		              	"&tid=" + propertyID +
		              	"&aid=" + bundleID +
		              	"&cid=" + WWW.EscapeURL(clientID) +
		              	"&av=" + appVersion +
		              	"&ea=" + action + 
		              	category + label + str2
						+ "&qt=2500"
						+ agent 
		              	+ ("&z=" + ((int)((UnityEngine.Random.value) * 10000000))).ToString());
		              
		new WWW(url, System.Text.Encoding.UTF8.GetBytes(str), headers);
	}

	/// <summary>
	/// revenue defaults to -1 so that tr is left out unless a value of 0 or more is given. A
	/// revenue of 0 is still sent.
	/// </summary>
	public void LogTransaction(string id, float revenue = -1f, string currency = "", string affiliation = "", string item = "", int quantity = 0)
	{
		string str2 = string.Empty;
		id = WWW.EscapeURL(id);

		if (revenue >= 0f)
		{
			str2 = "&tr=" + revenue;
		}

		if (currency.Length > 0)
		{
			currency = "&cu=" + WWW.EscapeURL(currency);
		}

		if (affiliation.Length > 0)
		{
			affiliation = "&ta=" + WWW.EscapeURL(affiliation);
		}

		string str = ("v=1" +
						"&ul=" + lang +
						"&t=transaction" + // hit type
						"&sr=" + screenRes +
						"&an=" + WWW.EscapeURL(appName) +
		              	"&tid=" + propertyID +
		              	"&aid=" + bundleID +
		              	"&cid=" + WWW.EscapeURL(clientID) +
		              	"&av=" + appVersion +
		              	"&ti=" + id + str2 + currency + affiliation
						+ "&qt=2500"
						+ agent 
		              	+ ("&z=" + ((int)((UnityEngine.Random.value) * 10000000))).ToString());
		              
		new WWW(url, System.Text.Encoding.UTF8.GetBytes(str), headers);

		// A separate item hit with the same ti attaches the item to the transaction sent above. It
		// is sent only when item is non-empty.
		if (item.Length > 0)
		{
			string str3 = string.Empty;

			item = WWW.EscapeURL(item);

			// quantity defaults to 0, and 0 is sent as iq=0. Only a negative quantity leaves iq
			// out.
			if (quantity >= 0)
			{
				str3 = "&iq=" + quantity;
			}

			str = ("v=1" +
							"&ul=" + lang +
							"&t=item" +  // hit type
							"&sr=" + screenRes +
							"&an=" + WWW.EscapeURL(appName) +
			              	"&tid=" + propertyID +
			              	"&aid=" + bundleID +
			              	"&cid=" + WWW.EscapeURL(clientID) +
			              	"&av=" + appVersion +
			              	"&ti=" + id + "&in=" + item + str3
							+ "&qt=2500"
							+ agent 
			              	+ ("&z=" + ((int)((UnityEngine.Random.value) * 10000000))).ToString());
			              
			new WWW(url, System.Text.Encoding.UTF8.GetBytes(str), headers);
		}
	}

	/// <summary>
	/// A social hit needs all three of sn, sa and st, so every argument is sent even when empty.
	/// </summary>
	public void LogSocial(string network, string action, string target)
	{
		network = WWW.EscapeURL(network);
		action = WWW.EscapeURL(action);
		target = WWW.EscapeURL(target);

		string str = ("v=1" +
						"&ul=" + lang +
						"&t=social" + // hit type
						"&sr=" + screenRes +
						"&an=" + WWW.EscapeURL(appName) +
		              	"&tid=" + propertyID +
		              	"&aid=" + bundleID +
		              	"&cid=" + WWW.EscapeURL(clientID) +
		              	"&av=" + appVersion +
		              	"&sn=" + network + "&sa=" + action + "&st=" + target
						+ "&qt=2500"
						+ agent 
		              	+ ("&z=" + ((int)((UnityEngine.Random.value) * 10000000))).ToString());
		              
		new WWW(url, System.Text.Encoding.UTF8.GetBytes(str), headers);
	}
	
}
