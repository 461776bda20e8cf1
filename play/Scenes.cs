/*
 * Maps each scene name to the static method that builds it, so the engine can build a scene from
 * its name.
 */
using UnityEngine;

namespace Play
{
  /// <summary>Registers each scene builder with the engine by scene name.</summary>
  public static class Scenes
  {
    public static void Register()
    {
      // These names match the strings given to Application.LoadLevel, such as Home, Recipe,
      // Market, Awards and More, so renaming one means renaming both.
      Engine.RegisterScene("Landing", LandingScene.Build);
      Engine.RegisterScene("Home", HomeScene.Build);
      Engine.RegisterScene("Recipe", RecipeSceneBuilder.Build);
      Engine.RegisterScene("Market", MarketScene.Build);
      Engine.RegisterScene("Pantry", PantryScene.Build);
      Engine.RegisterScene("Cook", CookScene.Build);
      Engine.RegisterScene("Ad", AdScene.Build);
      Engine.RegisterScene("Serve", ServeScene.Build);
      Engine.RegisterScene("Awards", AwardsScene.Build);
      Engine.RegisterScene("Ring", Examples.Ring);
      Engine.RegisterScene("Trac", Examples.Trac);
      Engine.RegisterScene("DnD", Examples.DnD);
      Engine.RegisterScene("More", MoreScene.Build);
      Engine.RegisterScene("NetworkError", NetworkErrorScene.Build);
    }
  }
}
