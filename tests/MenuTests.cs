using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The tests share one static PlayerPrefs and console.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test launches the scene that the example start builds and presses its buttons as typed lines.
public class MenuTests
{
    /// <summary>
    /// xUnit makes a new instance of this class for each test, so every test gets its own empty
    /// capture of the console.
    /// </summary>
    StringWriter printed = new StringWriter();

    public MenuTests()
    {
        // Clears the static values and rewrites PlayerPrefs.json, so each test starts as a first
        // launch. The static volume, quality level and steering flag are not reset here.
        PlayerPrefs.DeleteAll();
        Console.SetOut(printed);
    }

    /// <summary>
    /// Each new MenuScene runs Awake and Start against the current PlayerPrefs, and then each line
    /// is one frame (its button press followed by Update).
    /// </summary>
    static MenuScene Launch(params string[] lines)
    {
        MenuScene scene = new MenuScene();
        foreach (string line in lines)
        {
            scene.Press(line);
        }
        return scene;
    }

    /// <summary>
    /// Gives the names of the active panels in a fixed order. The names come from Make, which names
    /// each object after its field, so the result reads like "mainPanelPrefab usernamenPanel".
    /// </summary>
    static string OpenPanels(MenuScene scene)
    {
        MyMenuManager menu = scene.manager;
        GameObject[] panels = { menu.mainPanel.mainPanelPrefab, menu.settingsPanel.settingPanelPrefab, menu.upgradePanel.upgradePanelPrefab,
            menu.mapPanel.mapPanelPrefab, menu.popUpPanel.popUpPanelPrefab, menu.builtInCanvas.statPanelPrefab, menu.usernamenPanel };
        return string.Join(" ", panels.Where(panel => panel.activeSelf).Select(panel => panel.name));
    }

    /// <summary>
    /// One character per object, "1" if active. For example, six cars with only the last one shown
    /// give "000001".
    /// </summary>
    static string Shown(GameObject[] objects)
    {
        return string.Concat(objects.Select(shown => shown.activeSelf ? "1" : "0"));
    }

    [Fact]
    public void FirstLaunchGrantsMoneyAndAsksANameLaterLaunchShowsWhatIsSaved()
    {
        MenuScene first = Launch();
        Assert.Equal(1000, PlayerPrefs.GetInt("Money"));
        // "$1,000" relies on the en-US culture set in the MenuScene constructor. moneyText has two
        // elements because Fill makes Text arrays of length 2.
        Assert.Equal("$1,000", first.manager.moneyTexts.moneyText[1].text);
        // Car 0's saved stats equal the Hatchback minimums 9, 10 and 12 from the car table.
        Assert.Equal(new[] { 9, 10, 12 }, new[] { PlayerPrefs.GetInt("Car0pow"), PlayerPrefs.GetInt("Car0nit"), PlayerPrefs.GetInt("Car0bra") });
        Assert.Equal("Hello user", first.manager.mainPanel.usernametext.text);
        Assert.Equal("mainPanelPrefab usernamenPanel", OpenPanels(first));

        // Writing these keys between launches imitates a player who already chose a name and
        // earned money.
        PlayerPrefs.SetString("username", "Bob");
        PlayerPrefs.SetInt("Money", 4200);
        MenuScene later = Launch();
        Assert.Equal("mainPanelPrefab", OpenPanels(later));
        Assert.Equal("Hello Bob", later.manager.mainPanel.usernametext.text);
        Assert.Equal("$4,200", later.manager.moneyTexts.moneyText[0].text);
        Assert.True(later.manager.carHolder.cars[0].prefab.activeSelf);
    }

    [Fact]
    public void NicknameTakesThreeToNineCharacters()
    {
        // "Bo" has 2 characters and "Alexandria" has 10, so both are refused and no username key
        // is written. "Alexandra" has exactly 9 and is accepted.
        MenuScene scene = Launch("LockInput Bo");
        MyMenuManager menu = scene.manager;
        Assert.Equal("minimum 3 characters required", menu.usernamePaneltext.text);
        scene.Press("LockInput Alexandria");
        Assert.Equal("maximum 9 characters enabled", menu.usernamePaneltext.text);
        Assert.True(menu.usernamenPanel.activeSelf);
        Assert.False(PlayerPrefs.HasKey("username"));

        scene.Press("LockInput Alexandra");
        Assert.Equal("Hello Alexandra", menu.mainPanel.usernametext.text);
        Assert.Equal("Alexandra", PlayerPrefs.GetString("username"));
        Assert.False(menu.usernamenPanel.activeSelf);

        scene.Press("ChangeMyName");
        Assert.True(menu.usernamenPanel.activeSelf);
        Assert.Equal("Choose a nickname", menu.usernamePaneltext.text);
    }

    [Fact]
    public void SwitchStatusOpensOnePanelAndFourGoesBack()
    {
        PlayerPrefs.SetString("username", "Bob");
        // A saved username keeps the name panel closed, so only the panels that SwitchStatus opens
        // are listed. The expected sets are 1 main, 2 settings, 3 none, 4 settings again, 5
        // upgrade with stats, and 6 maps.
        MenuScene scene = Launch("SwitchStatus 2");
        Assert.Equal("settingPanelPrefab", OpenPanels(scene));
        scene.Press("SwitchStatus 3");
        Assert.Equal("", OpenPanels(scene));
        scene.Press("SwitchStatus 4");
        Assert.Equal("settingPanelPrefab", OpenPanels(scene));
        scene.Press("SwitchStatus 6");
        Assert.Equal("mapPanelPrefab", OpenPanels(scene));
        scene.Press("SwitchStatus 5");
        Assert.Equal("upgradePanelPrefab statPanelPrefab", OpenPanels(scene));
        scene.Press("SwitchStatus 1");
        Assert.Equal("mainPanelPrefab", OpenPanels(scene));
    }

    [Fact]
    public void BrowsingWrapsAroundAndShowsLocksOrSavedStats()
    {
        PlayerPrefs.SetInt("Money", 1000);
        // The Hatchback's power runs from 9 to 9 + 5 * 3 = 24, so a saved 19 is two steps up,
        // which the test expects as "lv3". Brake is untouched and expects "lv1".
        PlayerPrefs.SetInt("Car0pow", 19);
        MenuScene scene = Launch("SwitchStatus 5");
        MyMenuManager menu = scene.manager;
        Assert.Equal("Hatchback", menu.upgradePanel.nameText.text);
        Assert.Equal("19 / 24", menu.builtInCanvas.powertext.text);
        Assert.Equal("lv3", menu.builtInCanvas.powerlvltext.text);
        Assert.Equal("lv1", menu.builtInCanvas.brakelvltext.text);
        Assert.False(menu.upgradePanel.lockImage.activeSelf);

        // PrevCar from the first car wraps to the last car, the Supercar at 50000. It is not
        // owned, so the lock and the buy button show.
        scene.Press("PrevCar");
        Assert.Equal("Supercar", menu.upgradePanel.nameText.text);
        Assert.Equal("$50,000", menu.upgradePanel.priceText.text);
        Assert.True(menu.upgradePanel.lockImage.activeSelf);
        Assert.True(menu.upgradePanel.buyButton.activeSelf);
        Assert.False(menu.upgradePanel.nextButton.interactable);
        Assert.Equal("000001", Shown(menu.carHolder.cars.Select(car => car.prefab).ToArray()));

        scene.Press("NextCar");
        Assert.Equal("Hatchback", menu.upgradePanel.nameText.text);
        Assert.True(menu.upgradePanel.nextButton.interactable);
    }

    [Fact]
    public void BuyingACarTakesItsPriceOrSaysTheMoneyIsShort()
    {
        PlayerPrefs.SetInt("Money", 6000);
        // With 6000 money, NextCar moves to the Coupe at 5000. Declining with 0 closes the pop-up
        // and buys nothing.
        MenuScene scene = Launch("SwitchStatus 5", "NextCar", "BuyCar");
        MyMenuManager.PopUpPanel popUp = scene.manager.popUpPanel;
        Assert.Equal("Would you like to buy this car for -$5,000 ?", popUp.titleText.text);
        Assert.Equal("110", Shown(new[] { popUp.Yes, popUp.No, popUp.Ok }));
        scene.Press("PopUpAnswer 0");
        Assert.False(popUp.popUpPanelPrefab.activeSelf);
        Assert.False(PlayerPrefs.HasKey("Car1"));

        scene.Press("BuyCar");
        scene.Press("PopUpAnswer 1");
        Assert.True(PlayerPrefs.HasKey("Car1"));
        // 6000 - 5000 = 1000 is left, and the bought car starts at the Coupe minimums 14, 12 and
        // 15.
        Assert.Equal(1000, PlayerPrefs.GetInt("Money"));
        Assert.Equal(new[] { 14, 12, 15 }, new[] { PlayerPrefs.GetInt("Car1pow"), PlayerPrefs.GetInt("Car1nit"), PlayerPrefs.GetInt("Car1bra") });
        Assert.False(popUp.popUpPanelPrefab.activeSelf);
        Assert.False(scene.manager.upgradePanel.lockImage.activeSelf);

        // The Roadster costs 10000, more than the 1000 left, so only the Ok button shows and no
        // Car2 key is written.
        scene.Press("NextCar");
        scene.Press("BuyCar");
        scene.Press("PopUpAnswer 1");
        Assert.Equal("You dont have enough $", popUp.titleText.text);
        Assert.Equal("001", Shown(new[] { popUp.Yes, popUp.No, popUp.Ok }));
        Assert.False(PlayerPrefs.HasKey("Car2"));
        Assert.Equal("$1,000", scene.manager.moneyTexts.moneyText[0].text);
    }

    [Fact]
    public void UpgradesAddFiveForThreeThousandUpToTheMaximumOnOwnedCars()
    {
        PlayerPrefs.SetInt("Money", 10000);
        // Each upgrade adds 5 to one Hatchback stat for 3000: power 9 to 14, nitro 10 to 15, brake
        // 12 to 17, and money goes 10000 - 3 * 3000 = 1000. The power level then expects "lv2".
        MenuScene scene = Launch("SwitchStatus 5", "UpgradeCar 1", "UpgradeCar 2", "UpgradeCar 3");
        MyMenuManager.BuiltInCanvas stats = scene.manager.builtInCanvas;
        Assert.Equal(new[] { 14, 15, 17 }, new[] { PlayerPrefs.GetInt("Car0pow"), PlayerPrefs.GetInt("Car0nit"), PlayerPrefs.GetInt("Car0bra") });
        Assert.Equal("14 / 24", stats.powertext.text);
        Assert.Equal("lv2", stats.nitrolvltext.text);
        Assert.Equal(1000, PlayerPrefs.GetInt("Money"));

        // With 1000 money, a 3000 upgrade changes neither the stat nor the money.
        scene.Press("UpgradeCar 1");
        Assert.Equal(14, PlayerPrefs.GetInt("Car0pow"));
        Assert.Equal(1000, PlayerPrefs.GetInt("Money"));

        PlayerPrefs.SetInt("Money", 10000);
        // Power is saved at its maximum 24, so the upgrade is refused. The Coupe after NextCar is
        // not owned, so it gets no stat key and no charge.
        PlayerPrefs.SetInt("Car0pow", 24);
        scene = Launch("SwitchStatus 5", "UpgradeCar 1", "NextCar", "UpgradeCar 1");
        Assert.Equal(24, PlayerPrefs.GetInt("Car0pow"));
        Assert.False(PlayerPrefs.HasKey("Car1pow"));
        Assert.Equal(10000, PlayerPrefs.GetInt("Money"));
        // Shows the Coupe's unowned range: minimum 14 and maximum 14 + 5 * 3 = 29.
        Assert.Equal("14 / 29", scene.manager.builtInCanvas.powertext.text);
    }

    [Fact]
    public void MapsUnlockForFifteenThousandAndOneIsSelected()
    {
        PlayerPrefs.SetInt("Money", 20000);
        MenuScene scene = Launch("SwitchStatus 6");
        MyMenuManager.MapPanel maps = scene.manager.mapPanel;
        // On a first launch only map 0 is unlocked and selected, and the locked maps' buttons are
        // not interactable.
        Assert.Equal("0111", Shown(maps.lockImages));
        Assert.Equal("1000", Shown(maps.selectpanels));
        Assert.False(maps.maps[1].GetComponent<UnityEngine.UI.Button>().interactable);
        Assert.True(maps.raceButton.interactable);

        scene.Press("BuyMap 2");
        scene.Press("PopUpAnswer 1");
        // Unlocking map 2 costs 15000: 20000 - 15000 = 5000. The 5000 left is then too little for
        // map 1.
        Assert.Equal(5000, PlayerPrefs.GetInt("Money"));
        Assert.Equal("0101", Shown(maps.lockImages));
        Assert.True(maps.maps[2].GetComponent<UnityEngine.UI.Button>().interactable);
        scene.Press("SelectMap 2");
        Assert.Equal("0010", Shown(maps.selectpanels));

        scene.Press("BuyMap 1");
        scene.Press("PopUpAnswer 1");
        Assert.Equal("You dont have enough $", scene.manager.popUpPanel.titleText.text);
        Assert.False(PlayerPrefs.HasKey("Map1"));
    }

    [Fact]
    public void LapsAndOpponentsStayBetweenOneAndThree()
    {
        MenuScene scene = Launch("SwitchStatus 6");
        MyMenuManager.MapPanel maps = scene.manager.mapPanel;
        // Laps start at 2. Argument 1 steps up, 0 steps down, and the value stays between 1 and 3,
        // so two steps up stop at 3 and two steps down stop at 1.
        Assert.Equal("2", maps.lapText.text);
        scene.Press("ChangeLapNumber 1");
        scene.Press("ChangeLapNumber 1");
        Assert.Equal("3", maps.lapText.text);
        scene.Press("ChangeOpponentsNumber 0");
        scene.Press("ChangeOpponentsNumber 0");
        Assert.Equal("1", maps.opponentText.text);
    }

    [Fact]
    public void StartRaceSavesTheChoicesAndLoadsTheMap()
    {
        // Car 1 is saved as owned and map 3 as unlocked, so both can be chosen. Laps go 2 to 1,
        // and one step up on opponents gives the 3 that is expected.
        PlayerPrefs.SetInt("Car1", 1);
        PlayerPrefs.SetInt("Map3", 1);
        MenuScene scene = Launch("SwitchStatus 5", "NextCar", "SwitchStatus 6", "SelectMap 3", "ChangeLapNumber 0", "ChangeOpponentsNumber 1", "STARTRACE");
        Assert.Equal(0, AudioListener.volume);
        Assert.True(scene.manager.loadingPanel.activeSelf);
        Assert.Equal(new[] { 1, 1, 3 }, new[] { PlayerPrefs.GetInt("CurrentCar"), PlayerPrefs.GetInt("Lap"), PlayerPrefs.GetInt("Opponents") });
        // The ad request is printed right before the scene load, and the loaded scene is named
        // after the selected map.
        Assert.Contains("[ads] interstitial asked for" + Environment.NewLine + "[scene] loaded Game3", printed.ToString());

        // The next launch shows the saved current car and lap count.
        MenuScene next = Launch("SwitchStatus 6");
        Assert.True(next.manager.carHolder.cars[1].prefab.activeSelf);
        Assert.Equal("1", next.manager.mapPanel.lapText.text);
    }

    [Fact]
    public void SettingsStepWithinTheirEndsAndComeBackAtTheNextLaunch()
    {
        // Turning sound off sets the listener volume to 0 and turning music off mutes the main
        // camera's AudioSource. One step back on quality is expected to show "Simple".
        MenuScene scene = Launch("SwitchStatus 2", "Sound false", "Music false", "PrevQualityText");
        MyMenuManager.SettingsPanel settings = scene.manager.settingsPanel;
        Assert.Equal(0, AudioListener.volume);
        Assert.True(Camera.main.GetComponent<AudioSource>().mute);
        Assert.Equal("Simple", settings.qualityText.text);
        // Four Next presses on each list are expected to end on "Fantastic" and "Pro", and the
        // settings are expected to stop at their ends rather than wrap.
        for (int i = 0; i < 4; i++)
        {
            scene.Press("NextQualityText");
            scene.Press("NextDiffText");
        }
        Assert.Equal("Fantastic", settings.qualityText.text);
        Assert.Equal("Pro", settings.diffText.text);
        scene.Press("PrevQualityText");
        scene.Press("PrevDiffText");
        scene.Press("SelectControl2");
        scene.Press("AutoGas true");
        Assert.True(RCC_Settings.Instance.useAccelerometerForSteering);

        // A fresh launch reads every setting back from PlayerPrefs: the expected quality name
        // "High" and level 2, difficulty "Hard", control 2 and auto gas on.
        settings = Launch().manager.settingsPanel;
        Assert.Equal("0 0 High Hard 0 1 1", string.Join(" ", settings.soundToggle.isOn ? 1 : 0, settings.musicToggle.isOn ? 1 : 0,
            settings.qualityText.text, settings.diffText.text, settings.control1.isOn ? 1 : 0, settings.control2.isOn ? 1 : 0, settings.autoGas.isOn ? 1 : 0));
        Assert.Equal(0, AudioListener.volume);
        Assert.True(Camera.main.GetComponent<AudioSource>().mute);
        Assert.Equal(2, QualitySettings.GetQualityLevel());
        Assert.True(RCC_Settings.Instance.useAccelerometerForSteering);

        // Pressing the opposite values undoes each effect and saves AutoGas as 0.
        Launch("Sound true", "Music true", "SelectControl1", "AutoGas false");
        Assert.Equal(1, AudioListener.volume);
        Assert.False(Camera.main.GetComponent<AudioSource>().mute);
        Assert.False(RCC_Settings.Instance.useAccelerometerForSteering);
        Assert.Equal(0, PlayerPrefs.GetInt("AutoGas"));
    }

    [Fact]
    public void EscapeQuitsOnTheMainPanelOnly()
    {
        // Escape on the settings panel prints nothing about quitting; the same key on the main
        // panel calls Application.Quit, which prints "[app] quit".
        MenuScene scene = Launch("SwitchStatus 2", "Escape");
        Assert.DoesNotContain("[app] quit", printed.ToString());
        scene.Press("SwitchStatus 1");
        scene.Press("Escape");
        Assert.Contains("[app] quit", printed.ToString());
    }

    [Fact]
    public void RatePanelShowsFromTheSecondOpenUntilRatedThenNeverAgain()
    {
        // The launches count opens: the first keeps the rate panel hidden and the second and third
        // show it. ClickYes opens the store page built from the packageName set in MenuScene, and
        // the panel stays hidden for opens 4 through 12.
        Assert.False(Launch().rate.RatePanel.activeSelf);
        Assert.True(Launch().rate.RatePanel.activeSelf);
        MenuScene third = Launch();
        Assert.True(third.rate.RatePanel.activeSelf);
        third.Press("ClickYes");
        Assert.False(third.rate.RatePanel.activeSelf);
        Assert.Contains("[url] market://details?id=com.example.racingmenu", printed.ToString());
        for (int open = 4; open <= 12; open++)
        {
            Assert.False(Launch().rate.RatePanel.activeSelf);
        }
    }

    [Fact]
    public void RatePanelAsksAgainAtTheTenthOpenAfterNoAndTheFourthAfterLater()
    {
        Launch();
        // ClickNo at the second open hides the panel through open 9, and it shows again at open
        // 10.
        Launch("ClickNo");
        for (int open = 3; open < 10; open++)
        {
            Assert.False(Launch().rate.RatePanel.activeSelf);
        }
        MenuScene tenth = Launch();
        Assert.True(tenth.rate.RatePanel.activeSelf);
        // After ClickRemindMeLater at open 10, opens 11 and 12 stay hidden and open 13 shows the
        // panel.
        tenth.Press("ClickRemindMeLater");
        Assert.False(Launch().rate.RatePanel.activeSelf);
        Assert.False(Launch().rate.RatePanel.activeSelf);
        Assert.True(Launch().rate.RatePanel.activeSelf);
    }

    [Fact]
    public void ShareAndMoreGamesHandOnTheStoreLinks()
    {
        Launch("Share", "MoreGames");
        // The shared text embeds the Play Store link built from packageName, and MoreGames
        // searches the market for the developerName set in MenuScene.
        Assert.Contains("[share] Download this FREE game: \nhttps://play.google.com/store/apps/details?id=com.example.racingmenu", printed.ToString());
        Assert.Contains("[url] market://search?q=pub:ExampleStudio", printed.ToString());
    }
}
