using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SmokeTest : SceneTest
{
    [Fact]
    public void MenuShowsSavedCoins()
    {
        Make("VehicleList", null, typeof(VehicleList)).GetComponent<VehicleList>().prefsPrefix = "p_";
        PlayerPrefs.SetInt("p_PlayerCoins", 120);
        Text label = Make("Coins", null, typeof(Text)).GetComponent<Text>();
        Make("Menu", null, typeof(MenuHandlerMainMenu)).GetComponent<MenuHandlerMainMenu>().coinsLabel = label;

        Engine.Run(0.1f);

        Assert.Equal("120", label.text);
    }
}
