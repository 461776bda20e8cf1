/*
 * Shows other games from a remote catalog. Start asks an Android Java class whether to use Amazon
 * store links. A coroutine then fetches a catalog sized to the sprite slots, parses it and loads
 * each icon into its slot. If nothing parses, the go-online prompt is shown. Each game button
 * opens that game's link for the chosen store and logs it to analytics. Escape returns to Home on
 * every frame it is held.
 */
using UnityEngine;
using System.Collections;
using jargon.unity.x;
using jargon.stirfried;

namespace jargon.unity.morejargon
{
  /// <summary>
  /// One catalog entry. Fields missing from the JSON stay null. A UnityException while reading is
  /// logged, and a partly filled game is still returned.
  /// </summary>
  public class JargonGame
  {
    public static JargonGame parse(JSONObject jsonobject)
    {
      JargonGame g = new JargonGame();
      try
      {
        g.iconurl = Util.getFieldString(jsonobject, "iconurl", null);
        g.gamename = Util.getFieldString(jsonobject, "gamename", null);
        g.appstore = Util.getFieldString(jsonobject, "appstore", null);
        g.amazonmarket = Util.getFieldString(jsonobject, "amazonmarket", null);
        g.googleplay = Util.getFieldString(jsonobject, "googleplay", null);
        g.bundleid = Util.getFieldString(jsonobject, "bundleid", null);
        g.website = Util.getFieldString(jsonobject, "website", null);
      }
      catch (UnityException e)
      {
        Debug.Log(e);
      }
      return g;
    }

    public string iconurl;
    public string gamename;
    public string appstore;
    public string amazonmarket;
    public string googleplay;
    public string bundleid;
    public string website;
  }

  public class MoreFromJargon : MonoBehaviour
  {
    public SpriteRenderer[] gameSprites;
    public GameObject goonline;
    private MoreJargonGames games;

    /// <summary>
    /// Static, so the store choice from the latest _Start carries over to later instances. A value
    /// of 1 selects Amazon links and 0 the market links.
    /// </summary>
    private static int useamazon = 0;

    public void MoreBack()
    {
      Application.LoadLevel("Home");
    }

    public void MoreRateThis()
    {
      _MoreRateThis();
    }

    public void MoreJargon()
    {
      Application.OpenURL("http://www.studio.example");
    }

    public void MoreFindFacebook()
    {
      Application.OpenURL("http://www.facebook.com/examplegame");
    }

    public void JargonGame1()
    {
      _JargonGame1();
    }

    public void JargonGame2()
    {
      _JargonGame2();
    }

    public void JargonGame3()
    {
      _JargonGame3();
    }

		void Start()
    {
      _Start();
		}
	
		void Update ()
    {
      _Update();
		}

    void _Start()
    {
      AndroidJavaObject aso = new AndroidJavaObject("com.jargon.unity.appstoredetect.AmazonStoreDetect");
      if (aso != null)
      {
        bool isamz = aso.CallStatic<bool>("isAmazonStore");
        bool hasamz = aso.CallStatic<bool>("hasAmazonClasses");
        // Amazon links are used if either check is true. The market links are used only when both
        // checks are false.
        bool noamzn = (!isamz && !hasamz);
        useamazon = (noamzn ? 0 : 1);
      }

      goonline.SetActive(false);
      StartCoroutine(coJargonGames());
    }

    void _Update()
    {
      // Android back button
      if (Input.GetKey(KeyCode.Escape))
      {
        MoreBack();
      }
    }

    IEnumerator coJargonGames()
    {
      // disable all these anyway... in case there is nothing more to see
      foreach (SpriteRenderer sr in gameSprites)
      {
        sr.gameObject.SetActive(false);        
      }

      const string service = "http://api.catalog.example/";
      // The query ends with 0 and the slot count, for example selection=0,3 for three slots.
      string url = service + "games/v1/games?selection=0," + gameSprites.Length;

      WWW www = new WWW(url);
      yield return www;

      // Parsing happens only when the download succeeded. MoreJargonGames.parse returns null on
      // bad JSON, which also leads to the go-online prompt.
      if (string.IsNullOrEmpty(www.error))
      {
        try
        {
          string json = www.text;
          JSONObject jsonobject = new JSONObject(json);
          games = MoreJargonGames.parse(jsonobject);
        }
        catch (UnityException e)
        {
          Debug.Log(e);
        }
      }

      if (games != null)
      {
        for (int ig = 0; ig < games.games.Length; ++ig)
        {
          // Each icon loads in its own coroutine, so icons may arrive in any order. Each coroutine
          // fills its own slot by index.
          StartCoroutine(fetchGameImage(games.games[ig].iconurl, ig));
        }
      }
      else
      {
        goonline.SetActive(true);
      }
    }

    IEnumerator fetchGameImage(string avatarurl, int index)
    {
      // Catalog entries beyond the available slots are ignored. A slot becomes visible only after
      // its icon has downloaded.
      if (index >= gameSprites.Length)
      {
        yield break;
      }

      WWW www = new WWW(avatarurl);
      yield return www;
      Texture2D tex = www.texture;

      SpriteRenderer sr = gameSprites[index];
      sr.gameObject.SetActive(true);

      Sprite sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
      sr.sprite = sprite;
    }

    void _MoreRateThis()
    {
      string url = "http://www.wokgame.example";
      if (useamazon == 1)
      {
        url = "amzn://apps/android?p=com.jargon.stirfried";
      }
      else
      {
        url = "market://details?id=com.jargon.stirfried";
      }
      Application.OpenURL(url);
    }

    void _JargonGame1()
    {
      // The buttons map to the first three catalog entries, which come after this game's own
      // bundle has been filtered out. A tap before the catalog loads, or past its end, does
      // nothing.
      if (games == null || games.games.Length < 1)
      {
        return;
      }
      JargonGame game = games.games[0];
      invokeGame(game);
    }

    void _JargonGame2()
    {
      if (games == null || games.games.Length < 2)
      {
        return;
      }
      JargonGame game = games.games[1];
      invokeGame(game);
    }

    void _JargonGame3()
    {
      if (games == null || games.games.Length < 3)
      {
        return;
      }
      JargonGame game = games.games[2];
      invokeGame(game);
    }

    void invokeGame(JargonGame game)
    {
      if (game == null)
      {
        return;
      }
      string url = game.website;
      if (useamazon == 1)
      {
        url = game.amazonmarket;
      }
      else
      {
        url = game.googleplay;
      }

      Singleton<AnalyticsManager>.instance.logevent("MoreJargonInvoke", url, string.Empty, 0);

      Application.OpenURL(url);
    }
  }
}
