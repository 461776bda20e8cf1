/*
 * Tests the game client's status and SKU fetches in offline mode, plus the parsing of their JSON
 * replies. Reply is the callback that records either the reply text or a failure, and Caller is an
 * empty component that each fetch is given. RunUntil waits for the callback, after which the
 * parsed status supplies the count used for the SKU fetch. Further tests cover error codes,
 * missing fields and the default values in Util's field readers.
 */
using jargon.stirfried;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
  public class ServiceTests : Host
  {
    /// <summary>
    /// json stays null until a reply arrives, so RunUntil waits on json or on failed.
    /// </summary>
    class Reply : GameClient.Callback
    {
      public string json;
      public bool failed;
      public void onCompleted(GameClient gameClient, string text) { json = text; }
      public void onFailed(GameClient gameClient) { failed = true; }
    }

    class Caller : MonoBehaviour { }

    [Fact]
    public void StatusThenSkusComeFromTheOfflineReplies()
    {
      // In offline mode the replies are read from files under Application.dataPath, as
      // AMissingReplyFails shows by redirecting that path.
      StirFried.offline = true;
      var mono = new GameObject("caller").AddComponent<Caller>();
      var status = new Reply();
      GameClient.instance.fetchStatus(mono, status);
      Assert.True(RunUntil(() => status.json != null));
      long numskus = Status.parse(status.json).numskus;
      Assert.True(numskus > 0);

      var skus = new Reply();
      // The selection asks for all numskus entries starting at 0; the long is cast to int for the
      // count.
      GameClient.instance.fetchSKUs(mono, skus, new GameClient.Selection { start = 0, count = (int)numskus }, new GameClient.Qualifiers());
      Assert.True(RunUntil(() => skus.json != null));
      SKUS page = SKUS.parse(skus.json);
      // The page must hold exactly the number of SKUs the status reported.
      Assert.Equal(numskus, page.skus.Length);
      Assert.Contains(page.skus, s => s.type == "recipe" && s.meta.Contains("level.1"));
    }

    [Fact]
    public void AMissingReplyFails()
    {
      StirFried.offline = true;
      string saved = Application.dataPath;
      // With dataPath pointed at the test folder no offline reply is found, so the fetch must call
      // onFailed.
      Application.dataPath = folder;
      try
      {
        var reply = new Reply();
        GameClient.instance.fetchStatus(new GameObject("caller").AddComponent<Caller>(), reply);
        Assert.True(RunUntil(() => reply.failed));
        // A failed fetch never calls onCompleted, so json stays null.
        Assert.Null(reply.json);
      }
      finally { Application.dataPath = saved; }
    }

    [Fact]
    public void AnErrorCodeInTheReplyThrows()
    {
      // A reply with a nonzero errorcode makes both Status.parse and SKUS.parse throw, with
      // errormsg as the exception message.
      string json = "{\"useragent\":\"a\",\"timestamp\":\"t\",\"errorcode\":3,\"errormsg\":\"down\",\"status\":{\"numskus\":5}}";
      var e = Assert.Throws<System.Exception>(() => Status.parse(json));
      Assert.Equal("down", e.Message);
      Assert.Throws<System.Exception>(() => SKUS.parse(json));
    }

    [Fact]
    public void AMissingFieldLeavesTheDefaultsOrThrows()
    {
      // Response never throws: the fields after the missing one keep their defaults.
      Response r = Response.parse("{\"useragent\":\"a\",\"errorcode\":2}");
      // "timestamp" is missing after "useragent", so errorcode stays 0 although the text holds 2.
      Assert.Equal("a", r.useragent);
      Assert.Equal(0, r.errorcode);
      // A SKU must have every field.
      Assert.ThrowsAny<System.Exception>(() => SKU.parse(new JSONObject("{\"id\":1,\"title\":\"x\"}")));
    }

    [Fact]
    public void UtilFieldsFallBackToTheirDefaults()
    {
      var o = new JSONObject("{\"n\":3.9,\"s\":\"x\",\"b\":true}");
      // 3.9 reads back as 3, a missing key gives the default 7, and a null object throws
      // ArgumentException.
      Assert.Equal(3, jargon.unity.x.Util.getFieldInt(o, "n", 7));
      Assert.Equal(7, jargon.unity.x.Util.getFieldInt(o, "missing", 7));
      Assert.Equal("x", jargon.unity.x.Util.getFieldString(o, "s", "d"));
      Assert.Equal("d", jargon.unity.x.Util.getFieldString(o, "missing", "d"));
      Assert.True(jargon.unity.x.Util.getFieldBool(o, "b", false));
      Assert.Throws<System.ArgumentException>(() => jargon.unity.x.Util.getFieldInt(null, "n", 0));
    }
  }
}
