/*
 * Holds two platform strings: one for this side, one for the target.
 */
using UnityEngine;

public class SyncPlatform {
    public string myPlatform;
    public string targetPlatform;
}
