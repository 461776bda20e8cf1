/*
 * Parses a paged SKU response into its count, total and an array of SKUs, throwing with the
 * server's message when the response carries a nonzero error code. The nested UnitTest requests up
 * to 999 ingredient SKUs whose meta contains "healthy". When the callback fires, it logs the
 * parsed summary, or the exception.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace jargon.stirfried
{
  public class SKUS {
    public int count = 0;
    public int total = 0;
    public SKU[] skus = new SKU[0];

    private static bool debug = false;

    public static SKUS parse( string json ) { return _parse( json ); }
    /// <summary>
    /// For example, count 10, total 42 and ten parsed SKUs print as SKUS&lt;10/42,10&gt;.
    /// </summary>
    public override string ToString() { return "SKUS<" + count + "/" + total + "," + (skus != null ? ""+skus.Length : null) + ">"; }

    /// <summary>
    /// Exceptions are not caught here, so a bad response reaches the caller; UnitTest catches and
    /// logs them.
    /// </summary>
    private static SKUS _parse( string json ) {
      SKUS skus = new SKUS();
      try {
        Response response = Response.parse( json );
        if( response.errorcode != 0) {
          throw new System.Exception( response.errormsg );
        }
        JSONObject jsonObject = new JSONObject( json );
        JSONObject jsonSKUs = jsonObject.GetField("skus");
        skus.count = (int)jsonSKUs.GetField("count").n;
        skus.total = (int)jsonSKUs.GetField("total").n;
        List<SKU> newSkus = new List<SKU>();
        JSONObject jsonCollection = jsonSKUs.GetField("skus");
        foreach( JSONObject jsonSKU in jsonCollection.list ) {
          SKU sku = SKU.parse( jsonSKU );
          if( debug ) { Debug.Log( sku ); }
          newSkus.Add( sku );
        }
        skus.skus = newSkus.ToArray();
      } finally {
      }
      return skus;
    }

    public class UnitTest : GameClient.Callback {

      public UnitTest() {
      }

      public void onCompleted( GameClient gameClient, string json ) {
        try {
          SKUS skus = SKUS.parse( json );
          Debug.Log( skus );
        } catch( System.Exception ex ) { Debug.Log( ex ); }
      }

      public void onFailed( GameClient gameClient ) {
        Debug.Log("SKUS.UnitTest.onFailed");
      }

      public void go( MonoBehaviour mono ) {
        try {
          GameClient.Selection selection = new GameClient.Selection();
          selection.start = 0;
          selection.count = 999;
          GameClient.Qualifiers qualifiers = new GameClient.Qualifiers();
          qualifiers.type = "ingredient";
          qualifiers.like = "healthy";
          GameClient.instance.fetchSKUs( mono, this, selection, qualifiers );
        } catch( System.Exception ex ) {
          Debug.Log( ex );
        }
      }
    }

  }
}
