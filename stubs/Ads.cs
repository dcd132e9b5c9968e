using System;

// Stand-in for the ad service: shows no ad and prints that one was asked for.
public class Ads
{
    static Ads instance = new Ads();

    public static Ads GetInstance()
    {
        return instance;
    }

    public void ShowInterstitialFirst()
    {
        Console.WriteLine("[ads] interstitial asked for");
    }
}
