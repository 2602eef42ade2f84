/*
 * On each scene load, fills in missing preference keys, starts the ad SDK, and, while the
 * "isADShow" preference is 0, counts loads so that an interstitial is shown every eighth one.
 * Start then looks up the GameController and Buttons components on the object tagged
 * "GameController" and, for the same flag value, shows a banner at the bottom. Update handles the
 * Escape key: it closes the shop panel through Buttons.closeShop, or quits the app when the shop
 * is not open. Awake runs before Start, so the keys Start reads already exist.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class AdAndTapdaq : MonoBehaviour
{
    GameController gameController;
    Buttons buttons;
    int AdShowCounter;

    void Awake()
    {
        // An empty result from GetString is taken to mean the key has never been stored, so on
        // first run it is written as int 0.
        if (SPlayerPrefs.GetString("isADShow") == string.Empty)
        {
            SPlayerPrefs.SetInt("isADShow", 0);
        }
        // The SDK is started only for flag values 0 and 1; any other stored value skips it and
        // also skips the counter and banner below.
        if (SPlayerPrefs.GetInt("isADShow") == 0)
        {
            Heyzap.HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", Heyzap.HeyzapAds.FLAG_NO_OPTIONS);
        }
        if (SPlayerPrefs.GetInt("isADShow") == 1)
        {
            Heyzap.HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", Heyzap.HeyzapAds.FLAG_NO_OPTIONS);
        }
        if (SPlayerPrefs.GetString("Score") == string.Empty)
        {
            SPlayerPrefs.SetInt("Score", 0);
        }
        if (SPlayerPrefs.GetInt("isADShow") == 0)
        {
            // The first run stores 0 and does not count; every later load adds one and saves the
            // new value.
            if (SPlayerPrefs.GetString("AdShowCounter") == string.Empty)
            {
                SPlayerPrefs.SetInt("AdShowCounter", 0);
                AdShowCounter = SPlayerPrefs.GetInt("AdShowCounter");
            }
            else
            {
                AdShowCounter = SPlayerPrefs.GetInt("AdShowCounter");
                AdShowCounter = AdShowCounter + 1;
                SPlayerPrefs.SetInt("AdShowCounter", AdShowCounter);
            }

            // After a reset to 0, the next loads store 1, 2 and so on, and the eighth reaches 8,
            // shows the ad and stores 0 again; only the stored value is reset, not the field.
            if (AdShowCounter >= 8)
            {
                Heyzap.HZInterstitialAd.Show();
                SPlayerPrefs.SetInt("AdShowCounter", 0);
            }
        }
    }

    void Start()
    {
        GameObject gameControllerObject = GameObject.FindWithTag("GameController");

        if (gameControllerObject != null)
        {
            gameController = gameControllerObject.GetComponent<GameController>();
            buttons = gameControllerObject.GetComponent<Buttons>();
        }

        if (gameController == null)
        {
            Debug.Log("Cannot find 'GameController' script");
        }

        if (SPlayerPrefs.GetInt("isADShow") == 0)
        {
            Heyzap.HZBannerShowOptions bannerOptions = new Heyzap.HZBannerShowOptions();
            bannerOptions.Position = "bottom";
            Heyzap.HZBannerAd.ShowWithOptions(bannerOptions);
        }
    }

    public int isADShow;


    public void Update()
    {

        if (Input.GetKeyUp(KeyCode.Escape))
        {
            var UI = GameObject.FindGameObjectWithTag("UI");
            // Relies on child order under the "UI" object: index 2 is the shop panel, the same
            // index Buttons uses.
            Transform shopPanel = UI.transform.GetChild(2);
            if (shopPanel.gameObject.activeInHierarchy)
            {
                //close shop, back to main menu
                buttons.closeShop();
            }
            else
            {
                //exit game
                StopAllCoroutines();
                Application.Quit();
            }
        }
    }
}
