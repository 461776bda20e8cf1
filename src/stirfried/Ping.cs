/*
 * Builds a Ping from a JSON reply from the server. It reads ping.greeting only after
 * Response.parse shows an error code of zero.
 */
using UnityEngine;
using System.Security.Cryptography;
using System;

namespace jargon.stirfried
{
  public class Ping
  {
    public string greeting;
    
    public static Ping parse(string json)
    {
      return _parse(json);
    }

    private static Ping _parse(string json)
    {
      Ping ping = new Ping();
      try
      {
        Response response = Response.parse(json);
        // A nonzero error code is thrown as an exception that carries the server's message, so the
        // caller gets no Ping.
        if (response.errorcode != 0)
        {
          throw new Exception(response.errormsg);
        }
        JSONObject jsonobject = new JSONObject(json);
        
        JSONObject pingobject = jsonobject.GetField("ping");
        ping.greeting = pingobject.GetField("greeting").str;
      }
      finally {}
      return ping;
    }

    public override string ToString ()
    {
      return "Ping<" + greeting + ">";
    }
  }
}
