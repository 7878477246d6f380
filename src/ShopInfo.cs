/*
 * Serializable shop flags, stored as ProtectedBool: two daily flags and two ad-removal flags.
 */
using UnityEngine;
using ObraTix;

[System.Serializable]
public class ShopInfo
{
    public ProtectedBool daily1;
    public ProtectedBool daily2;
    public ProtectedBool noAds, noVideoAds;
}
