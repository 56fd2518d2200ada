using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The special in-app products: the full version (every animal type, no ads) and the ad removal,
/// as the billing reports them paid.
/// </summary>
public class SpecialIapHandler : MonoBehaviour
{
  public string idFullVersion;
  public string idNoAds;

  static SpecialIapHandler instance;

  public static bool fullVersionActive
  {
    get { return instance != null && Billing.IsPaid(instance.idFullVersion); }
  }

  public static bool adsDisabled
  {
    get { return fullVersionActive || (instance != null && Billing.IsPaid(instance.idNoAds)); }
  }

  void Awake()
  {
    instance = this;
  }
}
