/*
 * Runs a one-shot startup sequence. Awake raises the static IsWorkingMainInit flag, initializes
 * exception handling and starts a coroutine. The coroutine sets up analytics and, when remote
 * settings allow, the free-gold ad logic. It then clears the flag after a real-time delay and
 * removes this component.
 */
using System.Collections;
using UnityEngine;

public class ScriptsStarter : MonoBehaviour
{
    #region Var
    #region SerializeField
    [Header("стартуем MaxSdk|UnityAds")]
    [SerializeField] private bool startMaxSDK = true;

    [Header("стартуем аналитику")]
    [SerializeField] private bool startAnalytics = true;
    [SerializeField] private GameObject tapjoyNode;
    #endregion
    #endregion

    #region ReadOnlu
    public static bool IsWorkingMainInit => isWorkingMainInit;
    #endregion

    #region Static
    private static bool isWorkingMainInit = true;
    #endregion
    private void Awake()
    {
        isWorkingMainInit = true;
        ExceptionsHandler.Init();
        StartCoroutine(StartSDKCourutine());
    }
    private IEnumerator StartSDKCourutine()
    {
        if (startAnalytics)
        {
            if (Analytics.singletone == null)
            {
                gameObject.AddComponent<Analytics>();
            }
            Analytics.singletone.gamePlaySceneLoaded = true;
        }
        if (UnityRemoteSettings.freeGoldAdsCount > 0)
        {
            gameObject.AddComponent<FreeGoldAdsLogic>();
            yield return new WaitForSecondsRealtime(1f);
        }
        // The waits use real time, so a zero Time.timeScale does not stall startup. The flag stays
        // raised about 1.2 s, or about 2.2 s when free-gold ads are enabled.
        yield return new WaitForSecondsRealtime(1.2f);
        isWorkingMainInit = false;
        Destroy(this);
    }
}
