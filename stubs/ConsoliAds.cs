// Stand-in for the ConsoliAds ad SDK: it shows no ad; each call prints a line, so a run shows where one would be.
using UnityEngine;

public class ConsoliAds
{
    public static readonly ConsoliAds Instance = new ConsoliAds();
    public void ShowInterstitial(int sceneIndex) => Debug.Log("ad: interstitial " + sceneIndex);
    public void LogScreen(string screen) => Debug.Log("ad: screen " + screen);
}
