/*
 * Holds inspector references to offer button prefabs and a static busy flag for purchases. The
 * single instance is created lazily from a Resources prefab.
 */
using UnityEngine;

#nullable disable
public class Purchaser : MonoBehaviour
{
  public static bool isBuyProcessing = false;
  [SerializeField]
  private IAPMobileDlcOfferButton dlc1OfferButtonPrefab;
  [SerializeField]
  private IAPMobileDlcOfferButton dlc3OfferButtonPrefab;
  [SerializeField]
  private IAPMobileStarterPackOfferButton StarterPackOfferButtonPrefab;
  [SerializeField]
  private IAPMobileFullVersionOfferButton FullVersionOfferButtonPrefab;
  [SerializeField]
  private IAPMobileFreeGoldAdsOfferButton freeGoldAdsOfferButtonPrefab;
  [SerializeField]
  private IAPMobileTapjoyOfferButton tapjoyOfferButtonPrefab;
  public const string MobileDLC1SaveId = "chptd1";
  private static string purchaserPrefab = "Prefabs/Purchaser";
  private static Purchaser instance = (Purchaser) null;

  /// <summary>
  /// Instantiates the prefab on first access, and again after the previous instance is destroyed,
  /// because Unity's null comparison treats destroyed objects as null.
  /// </summary>
  public static Purchaser Instance
  {
    get
    {
      if ((Object) Purchaser.instance == (Object) null)
        Purchaser.instance = Object.Instantiate<GameObject>(Resources.Load(Purchaser.purchaserPrefab) as GameObject).GetComponent<Purchaser>();
      return Purchaser.instance;
    }
  }

  public enum IAPModes
  {
    None,
    F2P,
    Premium,
  }
}
