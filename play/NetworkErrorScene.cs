/*
 * Builds the network-error scene: the NetworkError controller, a fixed message text and one
 * ErrorHome button.
 */
using jargon.stirfried;
using static Play.Build;

namespace Play
{
  static class NetworkErrorScene
  {
    public static void Build()
    {
      var scene = Obj("Scene", null);
      scene.AddComponent<NetworkError>();
      Text("message", scene, "The kitchen could not be reached.");
      Button("ErrorHome", scene);
    }
  }
}
