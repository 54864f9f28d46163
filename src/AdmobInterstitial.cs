/*
 * Requests an interstitial ad through an Android Java plugin when the object wakes, then checks
 * every frame and shows the ad the first time it reports as loaded.
 */
using System;
using UnityEngine;

[Serializable]
public class AdmobInterstitial : MonoBehaviour
{
    public AdmobInterstitial()
    {
        this.canDisplay = true;
    }

    public virtual void Awake()
    {
        Debug.Log("Interstitial call");
        // These fields are static, so a later instance replaces the plugin object and the
        // controller.
        AdmobInterstitial.s_Controller = this;
        AdmobInterstitial.jo =
            new AndroidJavaObject("com.example.googleplayplugin.playads", new object[0]);
        AdmobInterstitial.jo.Call("playintads",
                                  new object[] {AdmobInterstitial.InterUnit_Id});
    }

    public virtual void Update()
    {
        if (AdmobInterstitial.jo.Call<bool>("isInterstitialLoaded", new object[0]) &&
            this.canDisplay)
        {
            // Clearing canDisplay first makes the display call happen only once per component.
            this.canDisplay = false;
            AdmobInterstitial.jo.Call("displayInterstitial", new object[0]);
        }
    }

    [NonSerialized]
    public static string InterUnit_Id = "YOUR_INTERSTITIAL_AD_UNIT_ID";

    [NonSerialized]
    private static AdmobInterstitial s_Controller;

    [NonSerialized]
    private static AndroidJavaObject jo;

    public bool canDisplay;
}
