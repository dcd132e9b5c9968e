/*
 * Shows a rating prompt on chosen launches and handles its buttons, keeping state in two
 * PlayerPrefs values: "RateNumber" counts launches and "RateDialog" holds the last answer (0 none,
 * 1 yes, 2 no, 3 later). Awake decides visibility and the Click methods record the answer.
 */
using UnityEngine;

public class RateDialog : MonoBehaviour
{

    public string packageName;
    public string developerName;

    public GameObject RatePanel;

    /// <summary>
    /// From a fresh save, the first Awake stores 1 and stays hidden, and the second shows the panel
    /// and stores 2. After "no" the count climbs each Awake and the panel returns at 10; after
    /// "later" at 4. Either way the count resets to 1 and the answer to 0.
    /// </summary>
    void Awake()
    {
        int number = PlayerPrefs.GetInt("RateNumber", 0);

        RatePanel.SetActive(false);

        // From the second open on, the panel shows while no choice has been made; the counter is
        // held at 2 meanwhile, so a later "no" or "later" still reaches the tenth or fourth open.
        if (PlayerPrefs.GetInt("RateNumber", 0) >= 1)
        {
            if (PlayerPrefs.GetInt("RateDialog", 0) == 0)
            {
                RatePanel.SetActive(true);
                number = 1;
            }

        }


        number++;
        PlayerPrefs.SetInt("RateNumber", number);


        // Stores the inspector names, or a single space when a field is null.
        if (packageName != null)
        {
            PlayerPrefs.SetString("packagename", packageName);
        }
        else
        {
            PlayerPrefs.SetString("packagename", " ");
        }

        if (developerName != null)
        {
            PlayerPrefs.SetString("developername", developerName);
        }
        else
        {
            PlayerPrefs.SetString("developername", " ");
        }
        // A "yes" answer keeps the panel hidden from then on.
        if (PlayerPrefs.GetInt("RateDialog", 0) == 1)
        {
            RatePanel.SetActive(false);
        }

        if (PlayerPrefs.GetInt("RateNumber", 0) == 10 && PlayerPrefs.GetInt("RateDialog", 0) != 1)
        {
            if (PlayerPrefs.GetInt("RateDialog", 0) == 2)
            {
                RatePanel.SetActive(true);
                PlayerPrefs.SetInt("RateNumber", 1);
                PlayerPrefs.SetInt("RateDialog", 0);
            }
        }
        else if (PlayerPrefs.GetInt("RateNumber", 0) == 4 && PlayerPrefs.GetInt("RateDialog", 0) != 1)
        {
            if (PlayerPrefs.GetInt("RateDialog", 0) == 3)
            {
                RatePanel.SetActive(true);
                PlayerPrefs.SetInt("RateNumber", 1);
                PlayerPrefs.SetInt("RateDialog", 0);
            }
        }
    }





    public void ClickYes()
    {
        RateUs();
        RatePanel.SetActive(false);
        PlayerPrefs.SetInt("RateDialog", 1);
    }

    public void ClickNo()
    {
        RatePanel.SetActive(false);
        PlayerPrefs.SetInt("RateDialog", 2);
    }

    public void ClickRemindMeLater()
    {
        RatePanel.SetActive(false);
        PlayerPrefs.SetInt("RateDialog", 3);
    }

    /// <summary>
    /// Shares a message through MobileNative with a store link built from packageName.
    /// </summary>
    public void Share()
    {
        MobileNative.ShareMessage("Download this FREE game: " + "\nhttps://play.google.com/store/apps/details?id=" + packageName);
    }

    /// <summary>
    /// Opens the store search for apps by developerName.
    /// </summary>
    public void MoreGames()
    {

        Application.OpenURL("market://search?q=pub:" + developerName);

    }

    /// <summary>
    /// Opens the store page for packageName; ClickYes calls it before recording the answer.
    /// </summary>
    public void RateUs()
    {
        Application.OpenURL("market://details?id=" + packageName);

    }

}
