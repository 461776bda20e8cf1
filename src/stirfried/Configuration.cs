/*
 * Copies inspector settings into static DBG and StirFried flags during Awake, before any Start
 * runs, then in Start adds a colored plane named WARNING when debugging, verbose, offline or a
 * non-Live mode is on.
 */
using UnityEngine;
using jargon.unity.x;

namespace jargon.stirfried
{
public class Configuration : Singleton<Configuration> {
  public StirFried.Mode mode;
  public bool offline;
  public bool debug;
  public bool verbose;
  public bool requireWiFiConnection;

  public override void Awake () {
    // Base singleton setup runs before flags are copied.
    base.Awake();
    _Awake();
  }

  void Start() {
    _Start();
  }

  private void _Start() {
      bool isDevMode =debug||verbose||offline||(mode != StirFried.Mode.Live);
    if (isDevMode) {
      GameObject warning = GameObject.CreatePrimitive(PrimitiveType.Plane);
      warning.name = "WARNING";
      warning.transform.position = new Vector3(-0.2f, 13, -11);
      warning.renderer.material.color = new Color(1, 0, 0.5f);
    }
  }

  private void _Awake() {
    DBG.logging = debug;
    DBG.verbose = verbose;
    StirFried.mode = mode;
    StirFried.offline = offline;
  }
}
}
