/*
 * Bridges callbacks from the Android ad object back into C#. The Java side invokes the interface
 * named by ClassNames.AmazonAdListener, and each method forwards to the held IAmazonAdListener
 * when one was given, otherwise doing nothing.
 */
using UnityEngine;

namespace jargon.unity.x.amazonads {
  class AmazonAdListener : AndroidJavaProxy {
    readonly IAmazonAdListener listener;

    internal AmazonAdListener(IAmazonAdListener _listener) : base(ClassNames.AmazonAdListener) {
      listener = _listener;
    }

    void onAdLoaded() {
      if (listener != null) {
        listener.AdLoaded();
      }
    }

    void onAdLoadFailed(string error) {
      if (listener != null) {
        listener.AdLoadFailed(error);
      }
    }

    void onAdClosed() {
      if (listener != null) {
        listener.AdClosed();
      }
    }

    void onAdExpanded() {
      if (listener != null) {
        listener.AdExpanded();
      }
    }

    void onAdCollapsed() {
      if (listener != null) {
        listener.AdCollapsed();
      }
    }
  }
}
