/*
 * Builds the home scene: the Home controller on the root, five menu buttons, and the Option dialog
 * with paired On and Off texts, an opt-in toggle and a hidden spinner. The two restore dialogs are
 * built under the root beside Option but are held in Option's fields.
 */
using UnityEngine;
using jargon.stirfried;
using static Play.Build;

namespace Play
{
  /// <summary>The home menu with the Option dialog and its restore dialogs.</summary>
  static class HomeScene
  {
    public static void Build()
    {
      var scene = Obj("Scene", null);
      var home = scene.AddComponent<Home>();
      foreach (var name in new[] { "ProChef", "HomeCooking", "Awards", "More", "Options" }) Button(name, scene);

      var option = Dialog<Option>("Option", scene);
      home.option = option;
      var panel = option.DUI;
      // Each setting has both an On and an Off text, and neither is hidden here.
      option.soundOn = Text("soundOn", panel, "On"); option.soundOff = Text("soundOff", panel, "Off");
      option.musicOn = Text("musicOn", panel, "On"); option.musicOff = Text("musicOff", panel, "Off");
      option.steamOn = Text("steamOn", panel, "On"); option.steamOff = Text("steamOff", panel, "Off");
      option.tutorialOn = Text("tutorialOn", panel, "On"); option.tutorialOff = Text("tutorialOff", panel, "Off");
      option.sessionMOptin = Obj("sessionMOptin", panel);
      option.optin = Text("optin", option.sessionMOptin, "In"); option.optout = Text("optout", option.sessionMOptin, "Out");
      Button("OptInToggle", option.sessionMOptin);
      option.spinner = Obj("spinner", panel);
      option.spinner.SetActive(false);
      foreach (var name in new[] { "SoundToggle", "MusicToggle", "SteamToggle", "TutorialToggle", "RestoreTransactions", "OptionDialogClose" })
        Button(name, panel);
      // The restore dialogs are children of the root, not of the Option panel, so whether they
      // show does not depend on that panel being active.
      option.restoretimeout = Dialog<Dialog>("restoretimeout", scene);
      Text("text", option.restoretimeout.DUI, "The store did not answer.");
      Button("DialogClose", option.restoretimeout.DUI);
      option.restorefailed = Dialog<Dialog>("restorefailed", scene);
      Text("text", option.restorefailed.DUI, "No purchases could be restored.");
      Button("DialogClose", option.restorefailed.DUI);
    }
  }
}
