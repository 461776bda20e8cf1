/*
 * Builds the ad scene: one root object with the Ad controller wired to its message text, skip
 * button and blackout.
 */
using jargon.stirfried;
using static Play.Build;

namespace Play
{
  static class AdScene
  {
    public static void Build()
    {
      var scene = Obj("Scene", null);
      var ad = scene.AddComponent<Ad>();
      ad.messagetext = Text("messagetext", scene, "A word from our sponsors").gameObject;
      ad.skipbutton = Button("AdSkip", scene);
      ad.blackout = Obj("blackout", scene);
    }
  }
}
