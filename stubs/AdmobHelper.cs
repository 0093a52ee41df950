// Stand-in for the ad service, which can't be had here: it shows no ads and prints one line for
// each request, and one when an interstitial would be shown.
using UnityEngine;

public class AdmobHelper : MonoBehaviour
{
    public void RequestBanner()
    {
        Debug.Log("AD banner requested");
    }

    public void RequestInterstitial()
    {
        Debug.Log("AD interstitial requested");
    }

    public void ShowInterstitial()
    {
        Debug.Log("AD interstitial shown");
    }
}
