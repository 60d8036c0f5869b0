/*
 * Plain data for one shop bundle, with an optional custom prefab.
 */
using UnityEngine;

public struct BundleInfo
{
    public string bundleID;
    public string bundleImageName;
    public string bundleDescription;
    public ECategory category;
    public bool bundleBestOffer;
    public GameObject customPrefab;
}
