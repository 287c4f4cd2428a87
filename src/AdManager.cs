/*
 * Persistent singleton that fronts an AdManagerHelper for banner, interstitial and rewarded ads,
 * skipping banners and interstitials when a NoAds pref key exists. Start keeps the object across
 * scene loads, optionally fetches remote flags, picks the Android unit ids and requests an
 * interstitial. It also toggles the cross-promo objects of MenuHandlerGameplay and sets the
 * loading background of whichever scene is active, chosen by build index.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AdManager : ALRORIOSingleton<AdManager> {
    public AdManagerHelper amh;
    public GameObject manualLoadingBg;

    [Header("External Config")]
    public bool isUnityEnabled       = true;
    public bool isAdmobEnabled       = true;
    public bool isExternal;
    public string configUrl;

    [Header("Ad Manager Setup")]
    public  string androidBannerUnitId;
    public  string iosBannerUnitId;
    public  string androidInterstitialUnitId;
    public  string iosInterstitialUnitId;
    public  string androidNativeUnitId;
    public  string iosNativeUnitId;
    public  string androidRewardedId;
    public  string iosRewardedId;
    /// <summary>
    /// Assigned in Start, which always picks the Android ids.
    /// </summary>
    private string activeBannerUnitId;
    private string activeInterstitialUnitId;
    private string activeNativeUnitId;
    public  bool isInterstitialReady = false;
    public  bool isNativeReady       = false;
    public  bool isRewardedReady     = false;
    private float realUsedDpi;
    private bool requesting = false;
    public  bool bannerShown = false;
    public  int nativeDpWidth = 280;
    public  int nativeDpHeight = 100;
    public  bool comingFromGame = false;
    public  List<JSON_CrossPromo> jcpl = new List<JSON_CrossPromo>();
    private string platform;
    public  bool isSubscribed;
    
    private int InterstitialShowCount   = 1;
    private void Start()
    {
        isSubscribed = false;
        // Only the presence of the key counts, whatever value it holds; its name starts with
        // VehicleList's prefs prefix.
        if (PlayerPrefs.HasKey(VehicleList.Instance.getPrefsPrefix() + "NoAds"))
            isSubscribed = true;
        platform = "android";
        // Keeps this object alive across scene loads, so later scenes reach it through I.
        DontDestroyOnLoad(gameObject);
        // The fetch runs as a coroutine, so the lines below run before the remote flags arrive.
        if (isExternal)
            StartCoroutine(GetExternalAdConfig());
        activeBannerUnitId          = androidBannerUnitId;
        activeInterstitialUnitId    = androidInterstitialUnitId;
        activeNativeUnitId          = androidNativeUnitId;
        
        // Requests an interstitial early so one may be loaded by the time DisplayInterstitial
        // runs.
        InitAds();
        // Scenes above build index 1 expect MenuHandlerGameplay to exist. Its cross promos are
        // collected here, and again on each toggle, since this manager outlives the scene.
        if (SceneManager.GetActiveScene().buildIndex > 1)
            foreach (var cp in MenuHandlerGameplay.Instance.CrossPromos)
                jcpl.Add(cp);

        isNativeReady = false;

    }

    public void ToggleCrossPromoNative(bool state) {
        if (SceneManager.GetActiveScene().buildIndex > 1)
        {
            // The list is rebuilt from the current scene's CrossPromos on each call rather than
            // appended to, so entries gathered earlier are dropped.
            jcpl = new List<JSON_CrossPromo>(MenuHandlerGameplay.Instance.CrossPromos);
            foreach (var crosspromo in jcpl)
                crosspromo.gameObject.SetActive(state);
           
        }
    }
    
    
    public void InitAds(){
        amh.RequestInterstitial();
    }
    
    public void DisplayBanner()
    {
        if (isSubscribed)
        {
            return;
        }
        // Once set, bannerShown stays true through HideBanner, so each later call returns here
        // without a new request.
        if (!bannerShown)
        {
            amh.RequestBanner();
            amh.ShowStandardBanner();
            bannerShown = true;
        }
    }

    public void HideBanner()
    {
        if (bannerShown)
        {
            amh.DestroyStandardBanner();
        }
    }

    public void DisplayInterstitial() {
        if (isSubscribed)
            return;
        StartCoroutine(ShowInterstitial());
    }

    private IEnumerator ShowInterstitial() {
        // Waits until the end of the current frame before checking readiness and showing the ad.
        yield return new WaitForEndOfFrame();
        if (amh.isInterstitialReady)
        {
            amh.ShowInterstitial();
        }
        else
        { 
            // With no interstitial loaded, the loading background is hidden at once.
            CloseGameStartLoading();
        }
    }

    public void RequestRewardedVideo() {
        amh.RequestRewardBasedVideo(iosRewardedId, androidRewardedId);
    }

    public void ShowRewardedVideo()
    {
        amh.ShowRewardBasedVideo();
    }

    /// <summary>
    /// state defaults to false, which hides the background. Scene 0 uses the main menu's blackBg,
    /// scene 1 the voxel editor's loadBg, and any later scene GameManager's loadBg.
    /// </summary>
    public void CloseGameStartLoading(bool state = false) {
        Debug.Log("Setting background to " + state);
        if (SceneManager.GetActiveScene().buildIndex > 1) {
            GameManager.I.loadBg.SetActive(state);
        }
        if (SceneManager.GetActiveScene().buildIndex == 0) {
            MenuHandlerMainMenu.Instance.blackBg.SetActive(state);
        }
        if (SceneManager.GetActiveScene().buildIndex == 1) {
            VoxelEditorManager.Instance.loadBg.SetActive(state);
        }
    }
        
        
        private IEnumerator GetExternalAdConfig() {
            // The query carries Application.identifier and the platform set in Start, which is
            // always android.
            WWW www = new WWW(configUrl + "?bundleid=" + Application.identifier + "&platform=" + platform);
            yield return www;
            // Expects JSON with unity and admob entries whose text parses as a boolean;
            // Boolean.Parse throws on any other text, ending the coroutine.
            if (www.error == null) {
                JsonData jso = JsonMapper.ToObject(www.text);
                isUnityEnabled = Boolean.Parse(jso["unity"].ToString());
                isAdmobEnabled = Boolean.Parse(jso["admob"].ToString());
                Debug.Log("isUnityEnabled = " + isUnityEnabled);
                Debug.Log("isAdmobEnabled = " + isAdmobEnabled);
            } else {
                Debug.Log("ERROR: " + www.error);
                isUnityEnabled = true;
                isAdmobEnabled = true;
            }
        }
}
