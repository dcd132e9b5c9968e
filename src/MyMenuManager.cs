/*
 * Drives the main menu of a racing game: it switches between menu panels, lets the player page
 * through cars and pay to unlock or upgrade them, unlock maps, set lap and opponent counts, change
 * settings and a nickname, and then loads a race scene. All progress lives in PlayerPrefs: money,
 * ownership keys "Car1".."Car5" and "Map1".."Map3", per-car stats under "Car{index}pow/nit/bra",
 * and the settings. SwitchStatus picks the visible panel and runs CarSetup, MapSetup or
 * SettingWarmUp to load that panel's state. A purchase takes two steps: BuyCar or BuyMap records
 * the offer, and PopUpAnswer completes it.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MyMenuManager : MonoBehaviour
{

    /// <summary>
    /// The nested serializable classes only group inspector-assigned references by panel; they hold
    /// no logic.
    /// </summary>
    [Serializable]
    public class TopPanel
    {
        /// <summary>
        /// Every label in this array is rewritten by Start and UpdateMoney, so any money display
        /// must be listed here to stay current.
        /// </summary>
        public Text[] moneyText;
    }
    [Serializable]
    public class MainPanel
    {
        public GameObject mainPanelPrefab;
        public Text usernametext;
    }

    [Serializable]
    public class SettingsPanel
    {
        public GameObject settingPanelPrefab;
        public Toggle soundToggle;
        public Toggle musicToggle;
        public Text qualityText;
        public Text diffText;
        public Toggle control1;
        public Toggle control2;
        public Toggle autoGas;
        
    }

    [Serializable]
    public class UpgradePanel
    {
        public GameObject upgradePanelPrefab;
        public GameObject lockImage;
        public GameObject buyButton;
        public Text priceText;
        public Text nameText;
        public Button nextButton;
    }

    [Serializable]
    public class MapPanel
    {
        public GameObject mapPanelPrefab;
        /// <summary>
        /// maps, selectpanels and lockImages are indexed in parallel by map number; MapSetup reads
        /// maps[i] for every i in lockImages.
        /// </summary>
        public GameObject[] maps;
        public GameObject[] selectpanels;
        public GameObject[] lockImages;
        public Text lapText;
        public Text opponentText;
        public Button raceButton;
    }

    [Serializable]
    public class ShopPanel
    {
        public GameObject shopPanelPrefab;
    }

    [Serializable]
    public class PopUpPanel
    {
        public GameObject popUpPanelPrefab;
        public Text titleText;
        public GameObject Yes;
        public GameObject No;
        public GameObject Ok;       
    }

    [Serializable]
    public class BuiltInCanvas
    {
        public GameObject statPanelPrefab;
        public Slider powerSlider;
        public Slider maxpowerSlider;
        public Button powerButton;
        public Text powertext;
        public Text powerlvltext;
        public Slider nitroSlider;
        public Slider maxnitroSlider;
        public Button nitroButton;
        public Text nitrotext;
        public Text nitrolvltext;
        public Slider brakeSlider;
        public Slider maxbrakeSlider;
        public Button brakeButton;
        public Text braketext;
        public Text brakelvltext;
    }

    [Serializable]
    public class CarHolder
    {
        /// <summary>
        /// The array index is the car number used in the "Car{n}" PlayerPrefs keys and in
        /// "CurrentCar".
        /// </summary>
        public MyCar[] cars;
    }

    [Serializable]
    public class MyCar
    {
        public GameObject prefab;
        public string name;
        public int price;
        /// <summary>
        /// Each min value is only the base for the level label; upgrades move the current value up
        /// by 5 toward the max.
        /// </summary>
        public int minPower;
        public int maxPower;
        public int power;
        public int nitro;
        public int minnitro;
        public int maxnitro;
        public int brake;
        public int minbrake;
        public int maxbrake;

        /// <summary>
        /// Sets the name and the starting power, nitro and brake.
        /// </summary>
        public MyCar(string nam, int pow, int nit, int br)
        {
            name = nam;
            power = pow;
            nitro = nit;
            brake = br;

        }
    }

    public TopPanel moneyTexts;
    public MainPanel mainPanel;
    public SettingsPanel settingsPanel;
    public UpgradePanel upgradePanel;
    public MapPanel mapPanel;
    public PopUpPanel popUpPanel;
    public BuiltInCanvas builtInCanvas;
    public CarHolder carHolder;
    public GameObject usernamenPanel;
    public Text usernamePaneltext;
    public GameObject loadingPanel;

    /// <summary>
    /// Last panel recorded by SwitchStatus (1, 2, 5 or 6); SwitchStatus(4) returns to it, and it
    /// starts at 1, the main panel.
    /// </summary>
    int prevStatus = 1;
    string username;

    /// <summary>
    /// BuyCar and BuyMap each set one of these flags and clear the other; PopUpAnswer reads them to
    /// decide what to unlock.
    /// </summary>
    bool iambuyingCar;
    bool iambuyingMap;
    /// <summary>
    /// Kept negative, e.g. -15000 for a map, so PopUpAnswer can pass it straight to UpdateMoney to
    /// deduct it.
    /// </summary>
    int iambuyingForThisPrice;
    int mapToBuy;

    int currentCar;
    int money;
    /// <summary>
    /// Rebuilt from PlayerPrefs key presence; entry 0 is always true, so car 0 (and map 0 in
    /// ownedMaps) never needs buying.
    /// </summary>
    bool[] ownedCars;
    bool[] ownedMaps;
    int selectedMap;

    /// <summary>
    /// Defaults until MapSetup loads the saved values; ChangeLapNumber and ChangeOpponentsNumber
    /// step them only within 1..3.
    /// </summary>
    int lapnumber = 2;
    int opponents = 2;

    /// <summary>
    /// Loads the nickname, shows the main panel, restores the saved car model, rebuilds ownership
    /// flags and seeds a first-run save.
    /// </summary>
    void Start()
    {
        username = PlayerPrefs.GetString("username", "user");

        mainPanel.usernametext.text = "Hello " + username;

        SwitchStatus(1);       
        // Opened after SwitchStatus(1), which hides the nickname panel.
        if (username == "user")
        {
            ChangeMyName();
        }

        // GetInt returns 0 when nothing was saved, so a new player sees car 0; the stored index
        // must be within carHolder.cars.
        currentCar = PlayerPrefs.GetInt("CurrentCar");
        carHolder.cars[currentCar].prefab.SetActive(true);

        // The other entries count as owned once any value is stored under "Car1".."Car5";
        // PopUpAnswer stores 1.
        ownedCars = new bool[6] { true,
                                  (PlayerPrefs.HasKey("Car1")) ? true : false,
                                  (PlayerPrefs.HasKey("Car2")) ? true : false,
                                  (PlayerPrefs.HasKey("Car3")) ? true : false,
                                  (PlayerPrefs.HasKey("Car4")) ? true : false,
                                  (PlayerPrefs.HasKey("Car5")) ? true : false};

        // A missing Money key marks a first run: it seeds 1000 and starting stats for the current
        // car (car 0 on a fresh save), which CarSetup later loads because car 0 is owned.
        if (!PlayerPrefs.HasKey("Money"))
        {
            PlayerPrefs.SetInt("Money", 1000);
            PlayerPrefs.SetInt("Car" + currentCar + "bra", 12);
            PlayerPrefs.SetInt("Car" + currentCar + "nit", 10);
            PlayerPrefs.SetInt("Car" + currentCar + "pow", 9);
        }

        // "C0" formats as currency with no decimals in the current culture, e.g. 1000 shows as
        // $1,000 under en-US.
        money = PlayerPrefs.GetInt("Money", 0);
        foreach (Text moneyText in moneyTexts.moneyText)
        {
            moneyText.text = money.ToString("C0");
        }
    }

    /// <summary>
    /// Quits only while the main panel is active; on Android Unity maps the back button to
    /// KeyCode.Escape.
    /// </summary>
    void Update()
    {
        if (Input.GetKey(KeyCode.Escape) && mainPanel.mainPanelPrefab.activeSelf)
        {
            Application.Quit();

        }
    }


    /// <summary>
    /// Adds num (negative to spend), refreshes every money label and saves the total at once; it
    /// does no bounds check, so UpgradeCar and PopUpAnswer check affordability first.
    /// </summary>
    void UpdateMoney(int num)
    {
        money += num;
        foreach (Text moneyText in moneyTexts.moneyText)
        {
            moneyText.text = money.ToString("C0");
        }
        PlayerPrefs.SetInt("Money", money);
    }

    /// <summary>
    /// Steps forward and wraps from the last car to 0, e.g. with 6 cars index 5 goes to 0; CarSetup
    /// then refreshes the display.
    /// </summary>
    public void NextCar()
    {
        if (currentCar < carHolder.cars.Length - 1)
        {
            currentCar++;
        }
        else
        {
            currentCar = 0;
        }
        CarSetup();
    }

    /// <summary>
    /// Mirrors NextCar backward: index 0 wraps to cars.Length - 1.
    /// </summary>
    public void PrevCar()
    {
        if (currentCar > 0)
        {
            currentCar--;
        }
        else
        {
            currentCar = carHolder.cars.Length - 1;
        }
        CarSetup();
    }

    /// <summary>
    /// Refreshes the upgrade panel for currentCar: it re-reads ownership (a purchase may have just
    /// stored a key), loads saved stats for an owned car, shows only its model and fills the stat
    /// sliders and labels.
    /// </summary>
    void CarSetup()
    {
        ownedCars = new bool[6] { true,
                                  (PlayerPrefs.HasKey("Car1")) ? true : false,
                                  (PlayerPrefs.HasKey("Car2")) ? true : false,
                                  (PlayerPrefs.HasKey("Car3")) ? true : false,
                                  (PlayerPrefs.HasKey("Car4")) ? true : false,
                                  (PlayerPrefs.HasKey("Car5")) ? true : false };
        // An owned car hides the lock and buy button and enables nextButton; an unowned car shows
        // both and disables nextButton.
        if (ownedCars[currentCar])
        {
            upgradePanel.lockImage.SetActive(false);
            upgradePanel.buyButton.SetActive(false);
            upgradePanel.nextButton.interactable = true;
            // Saved stats overwrite the inspector values only when the key exists; without one the
            // car keeps its inspector stats.
            if (PlayerPrefs.HasKey("Car" + currentCar + "pow"))
            {
                carHolder.cars[currentCar].power = PlayerPrefs.GetInt("Car" + currentCar + "pow");
            }
            if (PlayerPrefs.HasKey("Car" + currentCar + "nit"))
            {
                carHolder.cars[currentCar].nitro = PlayerPrefs.GetInt("Car" + currentCar + "nit");
            }
            if (PlayerPrefs.HasKey("Car" + currentCar + "bra"))
            {
                carHolder.cars[currentCar].brake = PlayerPrefs.GetInt("Car" + currentCar + "bra");
            }
        }
        else
        {
            upgradePanel.lockImage.SetActive(true);
            upgradePanel.buyButton.SetActive(true);
            upgradePanel.nextButton.interactable = false;
        }

        // Hides all models first so only the selected one stays active.
        foreach (MyCar car in carHolder.cars)
        {
            car.prefab.SetActive(false);
        }
        carHolder.cars[currentCar].prefab.SetActive(true);
        upgradePanel.nameText.text = carHolder.cars[currentCar].name;
        upgradePanel.priceText.text = carHolder.cars[currentCar].price.ToString("C0");

        builtInCanvas.powerSlider.value = carHolder.cars[currentCar].power;
        builtInCanvas.maxpowerSlider.value = carHolder.cars[currentCar].maxPower;
        // Level is (value - min) / 5 + 1 with integer division, matching the +5 upgrade step:
        // power 19 with minPower 9 gives 10 / 5 + 1 = "lv3".
        builtInCanvas.powerlvltext.text = "lv" + ((carHolder.cars[currentCar].power - carHolder.cars[currentCar].minPower) / 5 + 1).ToString();

        builtInCanvas.nitroSlider.value = carHolder.cars[currentCar].nitro;
        builtInCanvas.maxnitroSlider.value = carHolder.cars[currentCar].maxnitro;
        builtInCanvas.nitrolvltext.text = "lv" + ((carHolder.cars[currentCar].nitro - carHolder.cars[currentCar].minnitro) / 5 + 1).ToString();

        builtInCanvas.brakeSlider.value = carHolder.cars[currentCar].brake;
        builtInCanvas.maxbrakeSlider.value = carHolder.cars[currentCar].maxbrake;
        builtInCanvas.brakelvltext.text = "lv" + ((carHolder.cars[currentCar].brake - carHolder.cars[currentCar].minbrake) / 5 + 1).ToString();

        // Shows "value / max", e.g. "19 / 29".
        builtInCanvas.powertext.text = carHolder.cars[currentCar].power.ToString() + " / " + carHolder.cars[currentCar].maxPower;
        builtInCanvas.nitrotext.text = carHolder.cars[currentCar].nitro.ToString() + " / " + carHolder.cars[currentCar].maxnitro;
        builtInCanvas.braketext.text = carHolder.cars[currentCar].brake.ToString() + " / " + carHolder.cars[currentCar].maxbrake;
    }

    /// <summary>
    /// num picks the stat: 1 power, 2 nitro, 3 brake. Each upgrade costs 3000, adds 5, saves the
    /// new value and deducts the money; it returns before the UI refresh when the car isn't owned,
    /// money is below 3000 or the stat is no longer below its max.
    /// </summary>
    public void UpgradeCar(int num)
    {
        switch (num)
        {
            case 1:
                // Allowed while the value is below max: power 24 with max 29 upgrades to 29, and
                // after that this call does nothing.
                if (money >= 3000 && carHolder.cars[currentCar].power < carHolder.cars[currentCar].maxPower && ownedCars[currentCar])
                {
                    carHolder.cars[currentCar].power += 5;
                    PlayerPrefs.SetInt("Car" + currentCar + "pow", carHolder.cars[currentCar].power);
                    UpdateMoney(-3000);
                }
                else
                {
                    return;
                }
                break;
            case 2:
                if (money >= 3000 && carHolder.cars[currentCar].nitro < carHolder.cars[currentCar].maxnitro && ownedCars[currentCar])
                {
                    carHolder.cars[currentCar].nitro += 5;
                    PlayerPrefs.SetInt("Car" + currentCar + "nit", carHolder.cars[currentCar].nitro);
                    UpdateMoney(-3000);
                }
                else
                {
                    return;
                }
                break;
            case 3:
                if (money >= 3000 && carHolder.cars[currentCar].brake < carHolder.cars[currentCar].maxbrake && ownedCars[currentCar])
                {
                    carHolder.cars[currentCar].brake += 5;
                    PlayerPrefs.SetInt("Car" + currentCar + "bra", carHolder.cars[currentCar].brake);
                    UpdateMoney(-3000);
                }
                else
                {
                    return;
                }
                break;

        }



        // Same display refresh as in CarSetup; a num outside 1..3 reaches here with no change
        // made.
        builtInCanvas.powerSlider.value = carHolder.cars[currentCar].power;
        builtInCanvas.maxpowerSlider.value = carHolder.cars[currentCar].maxPower;
        builtInCanvas.powerlvltext.text = "lv" + ((carHolder.cars[currentCar].power - carHolder.cars[currentCar].minPower) / 5 + 1).ToString();

        builtInCanvas.nitroSlider.value = carHolder.cars[currentCar].nitro;
        builtInCanvas.maxnitroSlider.value = carHolder.cars[currentCar].maxnitro;
        builtInCanvas.nitrolvltext.text = "lv" + ((carHolder.cars[currentCar].nitro - carHolder.cars[currentCar].minnitro) / 5 + 1).ToString();

        builtInCanvas.brakeSlider.value = carHolder.cars[currentCar].brake;
        builtInCanvas.maxbrakeSlider.value = carHolder.cars[currentCar].maxbrake;
        builtInCanvas.brakelvltext.text = "lv" + ((carHolder.cars[currentCar].brake - carHolder.cars[currentCar].minbrake) / 5 + 1).ToString();

        builtInCanvas.powertext.text = carHolder.cars[currentCar].power.ToString() + " / " + carHolder.cars[currentCar].maxPower;
        builtInCanvas.nitrotext.text = carHolder.cars[currentCar].nitro.ToString() + " / " + carHolder.cars[currentCar].maxnitro;
        builtInCanvas.braketext.text = carHolder.cars[currentCar].brake.ToString() + " / " + carHolder.cars[currentCar].maxbrake;
    }

    /// <summary>
    /// Prepares the map panel: it rebuilds map ownership, clears the selection, disables the race
    /// button until SelectMap runs, locks each unowned map's button and loads the saved lap and
    /// opponent counts (2 by default).
    /// </summary>
    void MapSetup()
    {
        ownedMaps = new bool[4] { true,
                                  (PlayerPrefs.HasKey("Map1")) ? true : false,
                                  (PlayerPrefs.HasKey("Map2")) ? true : false,
                                  (PlayerPrefs.HasKey("Map3")) ? true : false };

        mapPanel.raceButton.interactable = false;

        foreach (GameObject selectpanel in mapPanel.selectpanels)
        {
            selectpanel.SetActive(false);
        }

        // i indexes lockImages, maps and ownedMaps alike; ownedMaps has 4 entries.
        for (int i = 0; i < mapPanel.lockImages.Length; i++)
        {
            if (ownedMaps[i])
            {
                mapPanel.lockImages[i].SetActive(false);
                mapPanel.maps[i].GetComponentInChildren<Button>().interactable = true;
            }
            else
            {
                mapPanel.lockImages[i].SetActive(true);
                mapPanel.maps[i].GetComponentInChildren<Button>().interactable = false;
            }
        }

        // Reloading here drops lap and opponent changes that were never raced with, since only
        // STARTRACE saves them.
        lapnumber = PlayerPrefs.GetInt("Lap", 2);
        opponents = PlayerPrefs.GetInt("Opponents", 2);

        mapPanel.lapText.text = lapnumber.ToString();
        mapPanel.opponentText.text = opponents.ToString();
    }


    /// <summary>
    /// Highlights only map num, enables the race button and keeps num for the scene name STARTRACE
    /// loads; num must be a valid selectpanels index, and ownership isn't checked here.
    /// </summary>
    public void SelectMap(int num)
    {
        foreach (GameObject selectpanel in mapPanel.selectpanels)
        {
            selectpanel.SetActive(false);
        }

        mapPanel.selectpanels[num].SetActive(true);
        mapPanel.raceButton.interactable = true;
        selectedMap = num;


    }

    /// <summary>
    /// num 0 lowers and 1 raises the lap count within 1..3; any other num only redraws the label.
    /// </summary>
    public void ChangeLapNumber(int num)
    {
        if (num == 0)
        {
            if (lapnumber > 1)
            {
                lapnumber--;
            }
        }
        else if (num == 1)
        {
            if (lapnumber < 3)
            {
                lapnumber++;
            }
        }

        mapPanel.lapText.text = lapnumber.ToString();
    }

    /// <summary>
    /// Same as ChangeLapNumber for the opponent count, also kept within 1..3.
    /// </summary>
    public void ChangeOpponentsNumber(int num)
    {
        if (num == 0)
        {
            if (opponents > 1)
            {
                opponents--;
            }
        }
        else if (num == 1)
        {
            if (opponents < 3)
            {
                opponents++;
            }
        }

        mapPanel.opponentText.text = opponents.ToString();
    }


    /// <summary>
    /// Opens the pop-up in Yes/No mode for the current car and records the negated price; money is
    /// checked only when PopUpAnswer runs.
    /// </summary>
    public void BuyCar()
    {
        popUpPanel.Yes.SetActive(true);
        popUpPanel.No.SetActive(true);
        popUpPanel.Ok.SetActive(false);
        popUpPanel.popUpPanelPrefab.SetActive(true);
        iambuyingForThisPrice = (carHolder.cars[currentCar].price) * -1;
        iambuyingCar = true;
        iambuyingMap = false;
        popUpPanel.titleText.text = "Would you like to buy this car for " + iambuyingForThisPrice.ToString("C0") + " ?";
    }

    /// <summary>
    /// Same as BuyCar for map num at a fixed price of 15000; mapToBuy keeps num until the answer.
    /// </summary>
    public void BuyMap(int num)
    {
        popUpPanel.Yes.SetActive(true);
        popUpPanel.No.SetActive(true);
        popUpPanel.Ok.SetActive(false);
        popUpPanel.popUpPanelPrefab.SetActive(true);
        mapToBuy = num;
        iambuyingForThisPrice = -15000;
        iambuyingCar = false;
        iambuyingMap = true;
        popUpPanel.titleText.text = "Would you like to buy this map for " + iambuyingForThisPrice.ToString("C0") + " ?";
    }

    /// <summary>
    /// 0 closes the pop-up (No or OK). 1 (Yes) compares money with the positive price: a car priced
    /// 5000 is stored as -5000, so money 6000 passes and drops to 1000, while money 4000 turns the
    /// pop-up into an OK-only message.
    /// </summary>
    public void PopUpAnswer(int num)
    {
        if (num == 0)
        {
            popUpPanel.popUpPanelPrefab.SetActive(false);
        }
        else if (num == 1)
        {
            if (money >= (iambuyingForThisPrice * -1))
            {
                if (iambuyingCar)
                {
                    PlayerPrefs.SetInt("Car" + currentCar, 1);
                    // Saves the car's in-memory stats as its starting values; since the car wasn't
                    // owned, CarSetup hadn't loaded saved ones, so these are the inspector values.
                    CreateDefaultPlayerPrefs();
                    UpdateMoney(iambuyingForThisPrice);

                    // Returning to the previous panel reruns CarSetup (status 5) or MapSetup
                    // (status 6), which removes the lock, and also hides the pop-up.
                    SwitchStatus(4);
                }
                else if (iambuyingMap)
                {
                    PlayerPrefs.SetInt("Map" + mapToBuy, 1);

                    UpdateMoney(iambuyingForThisPrice);
                    SwitchStatus(4);
                }
            }
            else
            {
                popUpPanel.Yes.SetActive(false);
                popUpPanel.No.SetActive(false);
                popUpPanel.Ok.SetActive(true);
                popUpPanel.titleText.text = "You dont have enough $";
            }
        }
    }

    /// <summary>
    /// Writes the current car's power, nitro and brake under "Car{index}pow", "nit" and "bra", the
    /// keys CarSetup and UpgradeCar use.
    /// </summary>
    void CreateDefaultPlayerPrefs()
    {
        PlayerPrefs.SetInt("Car" + currentCar + "pow", carHolder.cars[currentCar].power);
        PlayerPrefs.SetInt("Car" + currentCar + "nit", carHolder.cars[currentCar].nitro);
        PlayerPrefs.SetInt("Car" + currentCar + "bra", carHolder.cars[currentCar].brake);
    }

    /// <summary>
    /// Mutes all audio, shows the loading panel, saves car, laps and opponents, calls the Ads
    /// singleton, then loads scene "Game" + selectedMap, e.g. "Game2" for map 2. The saved
    /// CurrentCar is also what Start restores next time.
    /// </summary>
    public void STARTRACE()
    {
        AudioListener.volume = 0;
        loadingPanel.SetActive(true);
        PlayerPrefs.SetInt("CurrentCar", currentCar);
        PlayerPrefs.SetInt("Lap", lapnumber);
        PlayerPrefs.SetInt("Opponents", opponents);

        Ads.GetInstance().ShowInterstitialFirst();

        SceneManager.LoadScene("Game" + selectedMap);

    }

    /// <summary>
    /// Accepts a nickname of 3 to 9 characters: it updates the greeting, saves the name and closes
    /// the panel; shorter or longer input keeps the panel open with a hint. A saved name of exactly
    /// "user" reopens this panel at the next Start.
    /// </summary>
    public void LockInput(InputField input)
    {
        if (input.text.Length >= 3 && input.text.Length <= 9)
        {
            username = input.text;
            mainPanel.usernametext.text = "Hello " + username;
            PlayerPrefs.SetString("username", username);
            usernamenPanel.SetActive(false);
        }
        else if (input.text.Length < 3)
        {
            usernamePaneltext.text = "minimum 3 characters required";
        }
        else if (input.text.Length > 9)
        {
            usernamePaneltext.text = "maximum 9 characters enabled";
        }
    }

    /// <summary>
    /// Resets the hint text and shows the nickname panel; LockInput closes it on valid input.
    /// </summary>
    public void ChangeMyName()
    {
        usernamePaneltext.text = "Choose a nickname";
        usernamenPanel.SetActive(true);
    }

    /// <summary>
    /// Panel numbers: 1 main, 2 settings, 3 hides the five menu panels, 4 returns to the last
    /// recorded panel, 5 upgrade with the stat canvas, 6 map. Cases 3 and 4 don't set prevStatus,
    /// so case 4 always lands on 1, 2, 5 or 6 and recurses only once.
    /// </summary>
    public void SwitchStatus(int num)
    {
        switch (num)
        {
            case 1:
                mainPanel.mainPanelPrefab.SetActive(true);
                settingsPanel.settingPanelPrefab.SetActive(false);
                upgradePanel.upgradePanelPrefab.SetActive(false);
                mapPanel.mapPanelPrefab.SetActive(false);
                popUpPanel.popUpPanelPrefab.SetActive(false);
                usernamenPanel.SetActive(false);
                builtInCanvas.statPanelPrefab.SetActive(false);
                // Returning to the main panel reapplies every saved setting: audio, quality and
                // steering mode.
                SettingWarmUp();
                prevStatus = num;
                break;
            case 2:
                mainPanel.mainPanelPrefab.SetActive(false);
                settingsPanel.settingPanelPrefab.SetActive(true);
                upgradePanel.upgradePanelPrefab.SetActive(false);
                mapPanel.mapPanelPrefab.SetActive(false);
                popUpPanel.popUpPanelPrefab.SetActive(false);
                prevStatus = num;
                break;
            case 3:
                mainPanel.mainPanelPrefab.SetActive(false);
                settingsPanel.settingPanelPrefab.SetActive(false);
                upgradePanel.upgradePanelPrefab.SetActive(false);
                mapPanel.mapPanelPrefab.SetActive(false);
                popUpPanel.popUpPanelPrefab.SetActive(false);
                break;
            case 4:
                SwitchStatus(prevStatus);
                break;
            case 5:
                mainPanel.mainPanelPrefab.SetActive(false);
                settingsPanel.settingPanelPrefab.SetActive(false);
                upgradePanel.upgradePanelPrefab.SetActive(true);
                mapPanel.mapPanelPrefab.SetActive(false);
                popUpPanel.popUpPanelPrefab.SetActive(false);
                builtInCanvas.statPanelPrefab.SetActive(true);
                CarSetup();
                prevStatus = num;
                break;
            // MapSetup runs first; SelectMap(0) afterwards re-enables the race button it disabled,
            // with map 0, always owned, selected.
            case 6:
                MapSetup();
                mainPanel.mainPanelPrefab.SetActive(false);
                settingsPanel.settingPanelPrefab.SetActive(false);
                upgradePanel.upgradePanelPrefab.SetActive(false);
                mapPanel.mapPanelPrefab.SetActive(true);
                popUpPanel.popUpPanelPrefab.SetActive(false);
                SelectMap(0);
                prevStatus = num;
                break;
        }
    }

    /// <summary>
    /// Applies saved settings to the toggles, labels and engine, with defaults sound on, music on,
    /// quality 1, difficulty 1, control 1 and auto gas off.
    /// </summary>
    void SettingWarmUp()
    {
        if (PlayerPrefs.GetInt("Sound", 1) == 0)
        {
            settingsPanel.soundToggle.isOn = false;
            AudioListener.volume = 0;
        }
        else
        {
            settingsPanel.soundToggle.isOn = true;
            AudioListener.volume = 1;
        }

        // Music is the AudioSource on Camera.main, so the main camera must carry one.
        if (PlayerPrefs.GetInt("Music", 1) == 0)
        {
            settingsPanel.musicToggle.isOn = false;
            Camera.main.GetComponent<AudioSource>().mute = true;
        }
        else
        {
            settingsPanel.musicToggle.isOn = true;
            Camera.main.GetComponent<AudioSource>().mute = false;
        }

        // Stored values 1..4 map to quality levels 0..3; any other value leaves the label and
        // level as they were.
        if (PlayerPrefs.GetInt("Quality", 1) == 1)
        {
            settingsPanel.qualityText.text = "Simple";
            QualitySettings.SetQualityLevel(0);
        }
        else if (PlayerPrefs.GetInt("Quality", 1) == 2)
        {
            settingsPanel.qualityText.text = "Medium";
            QualitySettings.SetQualityLevel(1);
        }
        else if (PlayerPrefs.GetInt("Quality", 1) == 3)
        {
            settingsPanel.qualityText.text = "High";
            QualitySettings.SetQualityLevel(2);
        }
        else if (PlayerPrefs.GetInt("Quality", 1) == 4)
        {
            settingsPanel.qualityText.text = "Fantastic";
            QualitySettings.SetQualityLevel(3);
        }

        // Difficulty only sets its label here; nothing else in this menu applies it.
        if (PlayerPrefs.GetInt("Diff", 1) == 1)
        {
            settingsPanel.diffText.text = "Easy";
        }
        else if (PlayerPrefs.GetInt("Diff", 1) == 2)
        {
            settingsPanel.diffText.text = "Medium";
        }
        else if (PlayerPrefs.GetInt("Diff", 1) == 3)
        {
            settingsPanel.diffText.text = "Hard";
        }
        else if (PlayerPrefs.GetInt("Diff", 1) == 4)
        {
            settingsPanel.diffText.text = "Pro";
        }

        // Control 1 turns accelerometer steering off in RCC_Settings; any other stored value turns
        // it on.
        if (PlayerPrefs.GetInt("Control", 1) == 1)
        {
            settingsPanel.control1.isOn = true;
            settingsPanel.control2.isOn = false;
            RCC_Settings.Instance.useAccelerometerForSteering = false;
        }
        else
        {
            settingsPanel.control1.isOn = false;
            settingsPanel.control2.isOn = true;
            RCC_Settings.Instance.useAccelerometerForSteering = true;
        }

        if (PlayerPrefs.GetInt("AutoGas", 0) == 0)
        {
            settingsPanel.autoGas.isOn = false;
        }
        else
        {
            settingsPanel.autoGas.isOn = true;
        }


    }

    /// <summary>
    /// Toggle handler: saves 1 or 0 and sets the global listener volume to match.
    /// </summary>
    public void Sound(bool toggle)
    {
        if (toggle)
        {
            PlayerPrefs.SetInt("Sound", 1);
            AudioListener.volume = 1;

        }
        else
        {
            PlayerPrefs.SetInt("Sound", 0);
            AudioListener.volume = 0;
        }
    }

    /// <summary>
    /// Toggle handler: saves 1 or 0 and mutes or unmutes the main camera's AudioSource.
    /// </summary>
    public void Music(bool toggle)
    {
        if (toggle)
        {
            PlayerPrefs.SetInt("Music", 1);
            Camera.main.GetComponent<AudioSource>().mute = false;
        }
        else
        {
            PlayerPrefs.SetInt("Music", 0);
            Camera.main.GetComponent<AudioSource>().mute = true;
        }
    }

    /// <summary>
    /// The label text holds the state: each call moves one step along Simple, Medium, High,
    /// Fantastic, saving 1..4 and applying quality level 0..3; at Fantastic nothing changes.
    /// </summary>
    public void NextQualityText()
    {
        if (settingsPanel.qualityText.text == "Simple")
        {
            settingsPanel.qualityText.text = "Medium";
            PlayerPrefs.SetInt("Quality", 2);
            QualitySettings.SetQualityLevel(1);
        }
        else if (settingsPanel.qualityText.text == "Medium")
        {
            settingsPanel.qualityText.text = "High";
            PlayerPrefs.SetInt("Quality", 3);
            QualitySettings.SetQualityLevel(2);

        }
        else if (settingsPanel.qualityText.text == "High")
        {
            settingsPanel.qualityText.text = "Fantastic";
            QualitySettings.SetQualityLevel(3);
            PlayerPrefs.SetInt("Quality", 4);
        }
    }

    /// <summary>
    /// One step back along the same chain; at Simple nothing changes.
    /// </summary>
    public void PrevQualityText()
    {
        if (settingsPanel.qualityText.text == "Medium")
        {
            settingsPanel.qualityText.text = "Simple";
            PlayerPrefs.SetInt("Quality", 1);
            QualitySettings.SetQualityLevel(0);
            Debug.Log("Quality : 1");
        }
        else if (settingsPanel.qualityText.text == "High")
        {
            settingsPanel.qualityText.text = "Medium";
            PlayerPrefs.SetInt("Quality", 2);
            QualitySettings.SetQualityLevel(1);
            Debug.Log("Quality : 2");
        }
        else if (settingsPanel.qualityText.text == "Fantastic")
        {
            settingsPanel.qualityText.text = "High";
            PlayerPrefs.SetInt("Quality", 3);
            QualitySettings.SetQualityLevel(2);
            Debug.Log("Quality : 3");
        }
    }

    /// <summary>
    /// Steps Easy, Medium, Hard, Pro by label text, saving 1..4; at Pro nothing changes, and no
    /// engine setting is touched.
    /// </summary>
    public void NextDiffText()
    {
        if (settingsPanel.diffText.text == "Easy")
        {
            settingsPanel.diffText.text = "Medium";
            PlayerPrefs.SetInt("Diff", 2);
        }
        else if (settingsPanel.diffText.text == "Medium")
        {
            settingsPanel.diffText.text = "Hard";
            PlayerPrefs.SetInt("Diff", 3);

        }
        else if (settingsPanel.diffText.text == "Hard")
        {
            settingsPanel.diffText.text = "Pro";
            PlayerPrefs.SetInt("Diff", 4);

        }
    }

    /// <summary>
    /// One step back along the difficulty chain; at Easy nothing changes.
    /// </summary>
    public void PrevDiffText()
    {
        if (settingsPanel.diffText.text == "Medium")
        {
            settingsPanel.diffText.text = "Easy";
            PlayerPrefs.SetInt("Diff", 1);

        }
        else if (settingsPanel.diffText.text == "Hard")
        {
            settingsPanel.diffText.text = "Medium";
            PlayerPrefs.SetInt("Diff", 2);
            Debug.Log("Diff : 2");
        }
        else if (settingsPanel.diffText.text == "Pro")
        {
            settingsPanel.diffText.text = "Hard";
            PlayerPrefs.SetInt("Diff", 3);
        }
    }

    /// <summary>
    /// Keeps the two control toggles exclusive by setting both, saves 1 and turns accelerometer
    /// steering off.
    /// </summary>
    public void SelectControl1()
    {
        settingsPanel.control1.isOn = true;
        settingsPanel.control2.isOn = false;
        PlayerPrefs.SetInt("Control", 1);
        RCC_Settings.Instance.useAccelerometerForSteering = false;
    }

    /// <summary>
    /// Counterpart of SelectControl1: saves 2 and turns accelerometer steering on.
    /// </summary>
    public void SelectControl2()
    {
        settingsPanel.control1.isOn = false;
        settingsPanel.control2.isOn = true;
        PlayerPrefs.SetInt("Control", 2);
        RCC_Settings.Instance.useAccelerometerForSteering = true;
    }

    /// <summary>
    /// Only saves the choice (1 on, 0 off); in this menu it is read back only by SettingWarmUp for
    /// the toggle.
    /// </summary>
    public void AutoGas(bool toggle)
    {
        if (toggle)
        {
            PlayerPrefs.SetInt("AutoGas", 1);
        }
        else
        {
            PlayerPrefs.SetInt("AutoGas", 0);
        }
    }

}
