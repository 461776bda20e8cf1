/*
 * Builds the fully qualified Java class names used by the ad wrappers from one shared package
 * prefix.
 */
using UnityEngine;

namespace jargon.unity.x.amazonads {
  class ClassNames {
    const string package = "com.jargon.unity.amazonads.";
    public const string AmazonAdListener   = package+"AmazonAdListener";
    public const string AmazonInterstitial = package+"AmazonInterstitial";
    public const string AmazonBanner       = package+"AmazonBanner";
  }
}
