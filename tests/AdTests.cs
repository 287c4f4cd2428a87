using System.Linq;
using System.Net;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class AdTests : SceneTest
{
    [Fact]
    public void BannerOnceThenHiddenAndInterstitialOnceLoaded()
    {
        Prefix();
        AdManager ads = Ads();
        Engine.Run(0f);
        ads.DisplayBanner();
        ads.DisplayBanner();
        Assert.Equal(1, Count("BannerView YOUR_BANNER_AD_UNIT_ID 300x250 shown"));
        ads.HideBanner();
        Assert.False(ads.bannerShown);
        Assert.Contains("BannerView YOUR_BANNER_AD_UNIT_ID destroyed", Log);

        Engine.Run(0f);
        Assert.True(ads.amh.isInterstitialReady);
        ads.DisplayInterstitial();
        Engine.Run(0f);
        Assert.Contains("interstitial YOUR_INTERSTITIAL_AD_UNIT_ID shown", Log);
    }

    [Fact]
    public void NoAdsSubscriberGetsNeither()
    {
        Prefix();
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
            Assert.Equal(url.Contains("47392"), ads.isUnityEnabled);
            Assert.True(ads.isAdmobEnabled);
        }
        server.Stop();
        Assert.Equal("?bundleid=" + Application.identifier + "&platform=android", asked);
    }

    [Fact]
    public void LoadingBackgroundFollowsTheBuildIndex()
    {
        Prefix();
        MenuHandlerMainMenu menus = Menus();
        menus.blackBg = Off("BlackBg", null);
        AdManager ads = Ads();
        ads.DisplayInterstitial();
        Engine.Run(0f);
        Assert.True(menus.blackBg.activeSelf);

        SceneManager.LoadScene(2);
        GameManager game = Add<GameManager>("GameManager");
        game.loadBg = Off("LoadingBg", null);
        ads.CloseGameStartLoading(true);
        Assert.True(game.loadBg.activeSelf);
    }

    [Fact]
    public void StaticManagerMakesOneAdManager()
    {
        GameObject prefab = Engine.Prefab(new GameObject("AdManager"));
        AdManager ad = prefab.AddComponent<AdManager>();
        ad.amh = prefab.AddComponent<AdManagerHelper>();
        prefab.SetActive(false);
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
