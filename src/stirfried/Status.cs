/*
 * Builds a Status from a service JSON reply. The reply is first checked through Response; a
 * non-zero errorcode is raised as an exception carrying errormsg, and otherwise numskus is read
 * from the "status" object. Parsing does not catch exceptions, so callers see them, and the nested
 * UnitTest fetches status through GameClient and logs either the result or the error.
 */
using System;

using UnityEngine;

using jargon.unity.x;

namespace jargon.stirfried
{
  public class Status 
  {
    private const bool debug = false;
    
    public long numskus = 0;
     
    //---PUBLIC---
    
    public static Status parse(string json)
    {
      return _parse(json);
    }
    
    public override string ToString()
    {
      return "Status<"+numskus+">";
    }
     
    //---PRIVATE---
    
    private static Status _parse(string json)
    {
      Status status = new Status();
      try
      {
        Response response = Response.parse(json);
        if(response.errorcode!=0) throw new Exception(response.errormsg);
        
        JSONObject jso = new JSONObject(json,-2,false,false);
        JSONObject o = jso.GetField("status");
        // The JSON number is cast to int before being stored in the long field.
        status.numskus = (int)o.GetField("numskus").n;        
      }
      finally
      {
      }     
      return status; 
    }
    
    public class UnitTest : GameClient.Callback
    {
      public void onCompleted(GameClient gameClient, string json)
      {
        try
        {
          Status status = Status.parse(json);
          Debug.Log(status);
        }
        catch(Exception e)
        {
          Debug.Log(e);
        }
      }
        
      public void onFailed(GameClient gameClient)
      {
        Debug.Log("Status.UnitTest.onFailed");
      }
        
      public void go(MonoBehaviour mono)
      {
        try
        {
          GameClient.instance.fetchStatus(mono,this);      
        }
        catch(Exception e)
        {
          Debug.Log(e);
        }
      }
    }
  }
}
