/*
 * Keeps the game's catalogue of SKUs in a static list and answers filtered queries over it:
 * recipes, recipes for a level, ingredients by group, and type/subtype/meta matches. A fetch is a
 * two-step exchange: a status request reports how many SKUs exist, and its callback requests
 * exactly that many. The second callback parses them into the list, marks the catalogue fetched,
 * refreshes the player's pantry against it and hands a copy to in-app purchase setup. A fetch is
 * skipped while the stored list is fresh, and a failed request on either step loads the network
 * error scene.
 */
using System;
using System.Collections.Generic;
using jargon.unity.x;
using jargon.stirfried.application.iap;

using UnityEngine;

namespace jargon.stirfried
{
	public class SKUManager : Singleton<SKUManager> {
		/// <summary>
		/// Static, so one catalogue is shared by all instances; the query methods return new lists
		/// holding the same SKU objects.
		/// </summary>
		private static readonly List<SKU> allSkus = new List<SKU>();
    
    private bool fetched = false;
    private long timemark;

    #region interface

    public void fetchSKUs() { _fetchSKUs(); }
    public bool hasFetched() { return fetched; }
    /// <summary>
    /// A copy of the list, so callers may change it without touching the catalogue; the SKUs inside
    /// are shared.
    /// </summary>
    public List<SKU> allSKUs() { return new List<SKU>(allSkus); }
    public List<SKU> allRecipes() { return _allRecipes(); }
    public List<SKU> levelRecipes( int level ) { return _levelRecipes( level ); }
    public List<SKU> allIngredients( Ingredient.Group group ) { return _allIngredients( group ); }
		public List<SKU> allSKUs( string type, string subtype, string like ) {
			return _allSKUs( type, subtype, like );
		}

    #endregion interface

    private void OnApplicationPause( bool pause ) {
      if( pause == false ) {
        if( Application.internetReachability == NetworkReachability.NotReachable ) {
          Application.LoadLevel("NetworkError");
        }
      }
    }

		private List<SKU> _allRecipes() {
		  List<SKU> recipes = new List<SKU>();
  	  foreach( SKU sku in allSkus ) {
  	    if( "recipe".Equals( sku.type ) ) {
  	      recipes.Add( sku );
        }
      }
      return recipes;
		}

    private List<SKU> _levelRecipes( int level ) {
      List<SKU> recipes = new List<SKU>();
      try {
  	    foreach( SKU sku in allSkus ) {
  	      if( "recipe".Equals( sku.type ) ) {
            // Only the first entry containing "level" counts. It must have exactly one '.', and
            // the part after the dot is the level; "level.3" matches level 3. A bad number
            // matches no level.
            string[] metaentries = sku.meta.Split( new char[]{ ',' } );
            foreach( string entry in metaentries ) {
              if( !entry.Contains( "level" ) ) { continue; }
              string[] tokens = entry.Split( new char[]{ '.' } );
              if( tokens.Length == 2 ) {
                int entrylevel;
                if( Int32.TryParse( tokens[1], out entrylevel ) && entrylevel == level ) {
                  recipes.Add( sku );
                }
              }
              break;
            }
          }
        }
      } catch( Exception ex ) { DBG.m( ex ); }
  	  return recipes;
    }

    private List<SKU> _allSKUs( string type, string subtype, string like ) {
			List<SKU> skus = new List<SKU>();
  	  foreach( SKU sku in allSkus ) {
        if( type == null || type.Equals( sku.type ) ) {
          if( subtype == null || subtype.Equals( sku.subtype ) ) {
            // like is a substring test on the whole meta string, so "healthy" also matches an
            // entry "unhealthy".
            if( like == null || (sku.meta.Contains( like )) ) {
						  skus.Add( sku );
            }
					}
        }
  	  }
			return skus;
		}

    /// <summary>
    /// Maps the group to a subtype name; a group not listed leaves the subtype empty, so only
    /// ingredients with an empty subtype match.
    /// </summary>
    private List<SKU> _allIngredients( Ingredient.Group group ) {
      string t = "ingredient";
      string s = string.Empty;
      switch( group ) {
        case Ingredient.Group.Vegetable:
          s = "vegetable";
          break;
        case Ingredient.Group.Protein:
          s = "protein";
          break;
        case Ingredient.Group.Root:
          s = "root";
          break;
        case Ingredient.Group.Grain:
          s = "grain";
          break;
        case Ingredient.Group.Seasoning:
          s = "seasoning";
          break;
        default:
        break;
      }
      List<SKU> skus = new List<SKU>();
  	  foreach( SKU sku in allSkus ) {
        if( t.Equals( sku.type ) && s.Equals( sku.subtype ) ) {
          skus.Add( sku );
        }
  	  }
  	  return skus;
    }

    private void _fetchSKUs() {
      if( fresh() ) { return; }
      // fetched stays false until OnSKUs finishes, so hasFetched tells callers whether the list is
      // complete; the clear means queries return nothing until then.
      fetched = false;
      allSkus.Clear();
      GameClient.instance.fetchStatus( this, new StatusCallback( this ) );
    }

    /// <summary>
    /// Throws with the server's message on a nonzero error code, before the list is touched;
    /// otherwise replaces the list with the SKUs under skus.skus in response order.
    /// </summary>
    private void _parse( string json ) {
      try {
        Response response = Response.parse( json );
        if( response.errorcode != 0) {
          throw new System.Exception( response.errormsg );
        }
        JSONObject jsonResponse = new JSONObject( json );
        JSONObject jsonSKUs = jsonResponse.GetField("skus");
        allSkus.Clear();
        List<SKU> newSkus = new List<SKU>();
        JSONObject jsonCollection = jsonSKUs.GetField("skus");
        foreach( JSONObject jsonSKU in jsonCollection.list ) {
          SKU sku = SKU.parse( jsonSKU );
          DBG.v(""+sku);
          newSkus.Add( sku );
        }
        allSkus.AddRange( newSkus );
      } finally {
      }
    }

    private void OnStatus( string json ) {
      try {
        Status status = Status.parse( json );
        // When the status reports no SKUs, no second request is made and fetched stays false.
        if( status.numskus > 0 ) {
          GameClient.Selection selection = new GameClient.Selection();
          GameClient.Qualifiers qualifiers = new GameClient.Qualifiers();

          selection.start = 0;
          selection.count = (int)status.numskus;
          GameClient.instance.fetchSKUs( this, new SKUsCallback( this ), selection, qualifiers );
        }
      } catch( System.Exception ex ) {
        DBG.m( ex );
      }
    }

    private void OnSKUs( string json ) {
      try {
        // Order matters: the pantry update and purchase setup read the freshly parsed list, and if
        // parsing throws, fetched stays false and neither runs.
        _parse( json );
        fetched = true;
        updatePantry();
        IAPManager.SetupIAP( allSKUs() );
      } catch( System.Exception ex ) {
        DBG.m( ex );
      }
    }

    /// <summary>
    /// Pantry items are matched to catalogue SKUs by id through IndexOf and take the catalogue's
    /// fields, keeping their own quantity. Items whose id is gone are collected and removed after
    /// the loop, so the pantry is not changed while being enumerated.
    /// </summary>
    private void updatePantry() {
      try {
        List<SKU> byebye = new List<SKU>();
        foreach( SKU anSKU in Model.instance.pantry ) {
          if( anSKU == null ) { continue; }
          int index = allSkus.IndexOf( anSKU );
          if( index != -1 ) {
            SKU truth = allSkus[index];
            anSKU.assume( truth );
          } else {
            // item has been deleted
            byebye.Add( anSKU );
          }
        }
        foreach( SKU sku in byebye ) {
          if( sku == null ) { continue; }
          Model.instance.pantry.Remove( sku );
          DBG.w("<REMOVED FROM PANTRY: SKU" + sku.id + ">" );
        }
      } catch( Exception ex ) {
        DBG.m( ex );
      }
    }

    // Returns false if currently stored SKU are older than one day or has not been fetched.
    private bool fresh() {
      if( allSkus.Count == 0 ) { return false; }
      long now = System.DateTime.Now.Ticks;
      // The first check after SKUs are stored only starts the clock and reports stale, so that
      // fetch still runs; later checks report fresh for one day from the mark.
      if( timemark == 0 ) {
        timemark = now;
        return false;
      }

      // Example: a mark 25 hours old gives TotalDays of about 1.04, so the mark resets to now and
      // the fetch proceeds.
      long delta = now - timemark;
      TimeSpan deltaSpan = new TimeSpan( delta );
      if( deltaSpan.TotalDays >= 1.0 ) {
        timemark = now;
        return false;
      }
      return true;
    }

    #region Callbacks

    /// <summary>
    /// Relays a completed status request to OnStatus; SKUsCallback does the same for OnSKUs.
    /// </summary>
    private class StatusCallback : GameClient.Callback {
      private readonly SKUManager manager;
      public StatusCallback( SKUManager _manager ) { manager = _manager; }
      public void onCompleted( GameClient gameClient, string json ) {
        manager.OnStatus( json );
      }
      public void onFailed( GameClient gameClient ) {
        UnityEngine.Application.LoadLevel("NetworkError");
      }
    }

    private class SKUsCallback : GameClient.Callback {
      private readonly SKUManager manager;
      public SKUsCallback( SKUManager _manager ) { manager = _manager; }
      public void onCompleted( GameClient gameClient, string json ) {
        manager.OnSKUs( json );
      }
      public void onFailed( GameClient gameClient ) {
        UnityEngine.Application.LoadLevel("NetworkError");
      }
    }

    #endregion Callbacks

  }
}
