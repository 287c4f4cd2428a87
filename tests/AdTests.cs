/*
 * Scene tests for the ad code: banner and native views, interstitials, the no-ads flag, the remote
 * ad config, the loading background and the single AdManager built from a prefab. Results are read
 * from AdManager fields and from Log entries. Engine.Run is called between steps so the frames the
 * ad code waits for actually pass.
 */
using System.Linq;
using System.Net;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class AdTests : SceneTest
{
    [Fact]
    public void BannerOnceThenHiddenNativeReplacedAndInterstitialOnceLoadedFromTheSetUnits()
    {
        Prefix();
        AdManager ads = Ads();
        ads.androidBannerUnitId = "banner-unit";
        ads.androidInterstitialUnitId = "interstitial-unit";
        Engine.Run(0f);
        // Two DisplayBanner calls are expected to show the banner once. Requesting the same native
        // unit twice is expected to destroy the first view.
        ads.DisplayBanner();
        ads.DisplayBanner();
        Assert.Equal(1, Count("BannerView banner-unit 300x250 shown"));
        ads.HideBanner();
        Assert.False(ads.bannerShown);
        Assert.Contains("BannerView banner-unit destroyed", Log);
        ads.amh.RequestNativeExpressAdView("", "native-unit", 280, 100);
        ads.amh.RequestNativeExpressAdView("", "native-unit", 280, 100);
        Assert.Contains("NativeExpressAdView native-unit destroyed", Log);

        // Each pass runs a frame, checks that an interstitial is ready, shows it and runs another
        // frame. The shown count rising to 2 proves that a fresh interstitial is ready again after
        // each showing.
        for (int shown = 1; shown <= 2; shown++)
        {
            Engine.Run(0f);
            Assert.True(ads.amh.isInterstitialReady);
            ads.DisplayInterstitial();
            Engine.Run(0f);
            Assert.Equal(shown, Count("interstitial interstitial-unit shown"));
        }
    }

    [Fact]
    public void NoAdsSubscriberGetsNeither()
    {
        Prefix();
        // With t_NoAds saved, neither the banner nor the interstitial is expected to be shown.
        PlayerPrefs.SetInt("t_NoAds", 0);
        AdManager ads = Ads();
        Engine.Run(0.1f);
        ads.DisplayBanner();
        ads.DisplayInterstitial();
        Engine.Run(0.1f);
        Assert.DoesNotContain("shown", Log);
    }

    [Fact]
    public void ExternalConfigComesOverHttpAndAFailedRequestKeepsBothNetworks()
    {
        HttpListener server = new HttpListener();
        server.Prefixes.Add("http://127.0.0.1:47391/");
        server.Start();
        string asked = null;
        // The listener answers only one request, with unity false and admob true. The second URL
        // uses a port this test doesn't listen on, so its request fails.
        server.GetContextAsync().ContinueWith(t =>
        {
            asked = t.Result.Request.Url.Query;
            byte[] body = Encoding.UTF8.GetBytes("{\"unity\": false, \"admob\": true}");
            t.Result.Response.OutputStream.Write(body, 0, body.Length);
            t.Result.Response.Close();
        });
        foreach (string url in new[] { "http://127.0.0.1:47391/config", "http://127.0.0.1:47392/config" })
        {
            Restart();
            Prefix();
            AdManager ads = Ads();
            ads.isExternal = true;
            ads.configUrl = url;
            ads.isUnityEnabled = ads.isAdmobEnabled = false;
            Engine.Run(0.1f);
            // From the served config, Unity ads stay off and AdMob is on. After the failed
            // request, both networks are expected to be on.
            Assert.Equal(url.Contains("47392"), ads.isUnityEnabled);
            Assert.True(ads.isAdmobEnabled);
        }
        server.Stop();
        // The request is expected to carry the bundle id and the android platform in its query.
        Assert.Equal("?bundleid=" + Application.identifier + "&platform=android", asked);
    }

    [Fact]
    public void LoadingBackgroundFollowsTheBuildIndexAndCrossPromosTheScene()
    {
        Prefix();
        MenuHandlerMainMenu menus = Menus();
        menus.blackBg = Make("BlackBg", null);
        AdManager ads = Ads();
        ads.DisplayInterstitial();
        Engine.Run(0f);
        Assert.False(menus.blackBg.activeSelf);

        // Once build index 2 is loaded, CloseGameStartLoading(true) is expected to switch on the
        // game's loading background. ToggleCrossPromoNative(false) is expected to hide the
        // cross-promo registered on the gameplay menu.
        SceneManager.LoadScene(2);
        GameManager game = Add<GameManager>("GameManager");
        game.loadBg = Off("LoadingBg", null);
        ads.CloseGameStartLoading(true);
        Assert.True(game.loadBg.activeSelf);
        JSON_CrossPromo promo = Add<JSON_CrossPromo>("CrossPromo");
        Add<MenuHandlerGameplay>("MenuHandlerGameplay").CrossPromos.Add(promo);
        ads.ToggleCrossPromoNative(false);
        Assert.False(promo.gameObject.activeSelf);
    }

    [Fact]
    public void StaticManagerMakesOneAdManager()
    {
        GameObject prefab = Engine.Prefab(new GameObject("AdManager"));
        AdManager ad = prefab.AddComponent<AdManager>();
        ad.amh = prefab.AddComponent<AdManagerHelper>();
        prefab.SetActive(false);
        // Two scene loads each add a StaticManager that points at the same prefab. Only one
        // AdManager(Clone) is expected to remain, its amh pointing at its own helper rather than
        // the prefab's, with no error logged.
        for (int scene = 0; scene < 2; scene++)
        {
            SceneManager.LoadScene(0);
            Prefix();
            Add<StaticManager>("StaticManager").adManager = prefab;
            Engine.Run(0f);
        }

        AdManager[] live = Engine.Objects.Where(g => g.name == "AdManager(Clone)").Select(g => g.GetComponent<AdManager>()).ToArray();
        Assert.Single(live);
        Assert.Same(live[0].GetComponent<AdManagerHelper>(), live[0].amh);
        Assert.DoesNotContain("ERROR", Log);
    }
}
