/*
 * Keeps a single shared list of the recipe SKUs for one level and loads them through Inventory.
 * Open stores the listener and the MonoBehaviour used to run loads, fills the list from SKUManager
 * and calls OnOpened. Close drops both the listener and the MonoBehaviour. A fetch caches the
 * recipe, hands it to onRecipeLoaded, and then caches the SKU's avatar, which arrives in
 * OnAvatarLoaded.
 */
using UnityEngine;
using System.Collections.Generic;
using jargon.unity.x;
using jargon.stirfried.application.iap;
using System;

namespace jargon.stirfried
{
  public class RecipeManager
  {
    public interface Listener
    {
      void OnOpened();
      void OnAvatarLoaded(UnityEngine.Object o, SKU sku);
      void onRecipeLoaded(UnityEngine.Object o, SKU sku);
    }

    private int numskus = 0;
    private readonly List<SKU> recipes = new List<SKU>();
    /// <summary>
    /// Index of the last random pick. It is reset to -1 on each reload so the first pick is not
    /// limited.
    /// </summary>
    private int lastindex = -1;
    private Listener listener;
    private MonoBehaviour mono;

    private Recipe recipe;
    private GameObject recipeobj;

    private RecipeManager()
	  {
	  }

    public static readonly RecipeManager instance = new RecipeManager();

    public void Open(Listener _listener, MonoBehaviour _mono)
    {
      _Open(_listener, _mono);
    }

    public void ResetLevel(int level)
    {
      _ResetLevel(level);
    }

    public int recipeCount()
    {
      return recipes.Count;
    }

    public void Close()
    {
      _Close();
    }

    /// <summary>
    /// An out-of-range index or an error thrown by the cache call is caught and logged, so a bad
    /// fetch does nothing.
    /// </summary>
    public void FetchRecipe(int index)
    {
      try
      {
        SKU sku = recipes[index];
        RecipeCallback cbrecipe = new RecipeCallback(listener, sku);
        Singleton<Inventory>.instance.cache(mono, cbrecipe, sku.item, sku.getVersion());
      }
      catch (Exception e)
      {
        Debug.Log(e);
      }
    }

    public void FetchRandom()
    {
      // Does nothing unless Open has set a MonoBehaviour since the last Close.
      if (mono == null)
      {
        return;
      }

      // Range with int bounds leaves out the upper bound, so picks fall in 0..Count-1. It draws
      // again until the pick differs from lastindex. With one recipe the loop is skipped and 0
      // repeats. With none, the fetch of index 0 throws and is logged.
      int upper = UnityEngine.Random.Range(0, recipes.Count);
      while (lastindex == upper && recipes.Count > 1)
      {
        upper = UnityEngine.Random.Range(0, recipes.Count);
      }
      lastindex = upper;
      FetchRecipe(upper);
    }

    private void _Open(Listener _listener, MonoBehaviour _mono)
    {
      listener = _listener;
      mono = _mono;
      _ResetLevel(Model.instance.recipelevel);
    }

    private void _ResetLevel(int level)
    {
      lastindex = -1;
      recipes.Clear();
      recipes.AddRange(Singleton<SKUManager>.instance.levelRecipes(level));

      if (listener != null)
      {
        listener.OnOpened();
      }
    }
    
    private void _Close()
    {
      listener = null;
      mono = null;
    }

    class RecipeCallback : Inventory.Callback
    {
      private readonly Listener recipe;
      private readonly SKU sku;

      public RecipeCallback(Listener _recipe, SKU _sku)
      {
        this.recipe = _recipe;
        this.sku = _sku;
      }

      public void onCompleted(Inventory inventory, UnityEngine.Object o)
      {
        this.recipe.onRecipeLoaded(o, sku);
        // The avatar load reads the manager's mono when it runs, so it uses the state of any Open
        // or Close that happened while the recipe was loading.
        inventory.cache(instance.mono, new AvatarCallback(recipe, sku), sku.avatar, sku.getVersion());
      }

      public void onFailed(Inventory inventory)
      {
        Debug.Log("RecipeCallback.onFailed");
      }
    }

    class AvatarCallback : Inventory.Callback
    {
      private readonly Listener recipe;
      private readonly SKU sku;
      public AvatarCallback(Listener _recipe, SKU _sku)
      {
        this.recipe = _recipe;
        this.sku = _sku;
      }

      public void onCompleted(Inventory inventory, UnityEngine.Object o)
      {
        this.recipe.OnAvatarLoaded(o, sku);
      }
      public void onFailed(Inventory inventory)
      {
      }
    }
  }
}
