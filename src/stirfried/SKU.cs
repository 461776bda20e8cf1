/*
 * Holds one catalogue item read from a server JSON object and exposes it to bound views through
 * the BindingUnit methods, which return the product id, version, a quantity-tagged title and a URL
 * that is set separately. Two SKUs are equal when their numeric ids match, so list lookups find a
 * stored copy by id. assume then copies the catalogue fields from that copy while keeping this
 * instance's id, quantity and URL.
 */
using System;
using UnityEngine;
using jargon.unity.x;

namespace jargon.stirfried
{
  [Serializable()]
  public class SKU : BindingUnit {
	/// <summary>
	/// Quantity shown in the label; assume raises values below 1 to 1.
	/// </summary>
	public int quant = 1;
    public long id;
	public string productid;
	public string title;
	public string description;
	public float price;
	public string type;
	public string subtype;
	public int version;
	public string item;
	public string avatar;
	public string status;
	// comma-separated metadata entries
	public string meta;
    /// <summary>
    /// Not filled by parse; only setURL assigns it.
    /// </summary>
    private string url;

    #region BindingUnit

    public string getID() { return _getID(); }
    public int getVersion() { return _getVersion(); }
    public string getLabel() { return _getLabel(); }
    public string getURL() { return _getURL(); }
    public void setURL( string _url ) { _setURL( _url ); }

    #endregion BindingUnit

    public static SKU parse( JSONObject jsonskuobject ) { return _parse( jsonskuobject ); }
	public override string ToString() { return "SKU<" + id + "," + productid + "," + title + ",V" + version + ">"; }

    public override bool Equals (object o) {
      bool equals = false;
      SKU sku = (SKU) o;
      if( sku != null ) {
        equals = ( sku.id == this.id );
      }
      return equals;
    }

    public override int GetHashCode () {
      return id.GetHashCode();
    }

    public void assume( SKU sku ) { _assume( sku ); }

    #region Impl

    private string _getID() {
      return productid;
    }

    private int _getVersion() {
      return version;
    }

    private string _getLabel() {
      // The quantity appears only above 1: title "Rice" with quant 3 gives "Rice (3)", with quant
      // 1 just "Rice".
      return title + ( (quant > 1)  ? " (" + quant + ")" : string.Empty );
    }

    private string _getURL() {
      return url;
    }

    private void _setURL( string _url ) {
      url = _url;
    }

    /// <summary>
    /// Reads each field from the JSON object, truncating id and version from the numeric value; any
    /// exception propagates to the caller.
    /// </summary>
    private static SKU _parse( JSONObject jsonskuobject ) {
      SKU sku = new SKU();
      try {
        sku.id = (long)jsonskuobject.GetField("id").n;
        sku.productid = jsonskuobject.GetField("productid").str;
        sku.title = jsonskuobject.GetField("title").str;
        sku.description = jsonskuobject.GetField("description").str;
        sku.price = jsonskuobject.GetField("price").n;
        sku.type = jsonskuobject.GetField("type").str;
        sku.subtype = jsonskuobject.GetField("subtype").str;
        sku.version = (int)jsonskuobject.GetField("version").n;
        sku.item = jsonskuobject.GetField("item").str;
        sku.avatar = jsonskuobject.GetField("avatar").str;
        sku.status = jsonskuobject.GetField("status").str;
        sku.meta = jsonskuobject.GetField("meta").str;
      } finally {
      }
      return sku;
    }

    /// <summary>
    /// A null source leaves this SKU unchanged.
    /// </summary>
    private void _assume( SKU sku ) {
      if( sku == null ) { return; }
      productid = sku.productid;
      title = sku.title;
      description = sku.description;
      price = sku.price;
      type = sku.type;
      subtype = sku.subtype;
      version = sku.version;
      item = sku.item;
      avatar = sku.avatar;
      status = sku.status;
      meta = sku.meta;
      if( quant < 1 ) { quant = 1; }
    }
    #endregion Impl
  }
}
