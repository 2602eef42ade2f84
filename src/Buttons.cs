/*
 * Button handlers for the main menu, shop, game-mode arrows, sound toggle and sharing, all working
 * on state kept in the GameController found through its tag in Start. Update redraws the mode
 * label and hides the arrow that would leave the range 0 to 2 of currentGameMode. Panels are
 * addressed by child index under the object tagged "UI": 0 is the main menu, 1 the playing panel,
 * 2 the shop. Each shop item has three child states, not paid, paid and selected, and itemButton
 * moves an item one step along them. Every mode switch runs the same reset sequence, with the mode
 * changed first.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Buttons : MonoBehaviour
{

    GameController gameController;
    GameHelpers gameHelpers;
    /// <summary>
    /// Taken from the same GameController object; used to set the current table and fetch today's
    /// result.
    /// </summary>
    PG_And_GC_controller pg_and_gc_controller;

    public GameObject leftChangeModeButton;
    public GameObject GameModeNameText;
    public GameObject rightChangeModeButton;

    /// <summary>
    /// Update reads gameController every frame, so it depends on this lookup having found the
    /// component.
    /// </summary>
    void Start()
    {
        GameObject gameControllerObject = GameObject.FindWithTag("GameController");

        if (gameControllerObject != null)
        {
            gameController = gameControllerObject.GetComponent<GameController>();
            gameHelpers = gameControllerObject.GetComponent<GameHelpers>();

            pg_and_gc_controller = gameControllerObject.GetComponent<PG_And_GC_controller>();
        }

        if (gameController == null)
        {
            Debug.Log("Cannot find 'GameController' script");
        }
    }

    void Update()
    {
        // Mode 0 hides the left arrow and mode 2 hides the right one, so the arrows can only move
        // the mode within 0 to 2; any other value leaves the label and arrows as they were.
        if (gameController.currentGameMode == 0)
        {
            GameModeNameText.GetComponent<Text>().text = "ORIGINAL";
            leftChangeModeButton.SetActive(false);
            rightChangeModeButton.SetActive(true);
        }
        else if (gameController.currentGameMode == 1)
        {
            GameModeNameText.GetComponent<Text>().text = "MODERN";
            leftChangeModeButton.SetActive(true);
            rightChangeModeButton.SetActive(true);
        }
        else if (gameController.currentGameMode == 2)
        {
            GameModeNameText.GetComponent<Text>().text = "Merry Christmas";
            leftChangeModeButton.SetActive(true);
            rightChangeModeButton.SetActive(false);
        }
    }

    /// <summary>
    /// The order is: mark the game as running, swap the menu panel for the playing panel, spawn the
    /// first block, enable touch input on this object, reset the board rotation to zero, save the
    /// mode, start the music, and fetch today's value.
    /// </summary>
    public void StartButton()
    {
        gameController.isGameOn = true;

        var UI = GameObject.FindGameObjectWithTag("UI");
        Transform mainMenuPanel = UI.transform.GetChild(0);
        mainMenuPanel.gameObject.SetActive(false);
        Transform playingPanel = UI.transform.GetChild(1);
        playingPanel.gameObject.SetActive(true);

        gameController.SpawnBlock();
        TouchController tc = gameObject.GetComponent<TouchController>();
        tc.enabled = true;
        gameController.Board.transform.localEulerAngles = new Vector3(0f, 0f, 0f);

        // assign global variables
        // game mode, which setup will be used and so on
        SPlayerPrefs.SetInt("currentGameMode", gameController.currentGameMode);

        gameController.playStartMusic();

        pg_and_gc_controller.GetTodayFromGC_or_PG();
    }

    public void showShop()
    {
        var UI = GameObject.FindGameObjectWithTag("UI");


        Transform mainMenuPanel = UI.transform.GetChild(0);
        mainMenuPanel.gameObject.SetActive(false);
        Transform shopPanel = UI.transform.GetChild(2);
        shopPanel.gameObject.SetActive(true);

        gameController.updateShopButtons();

        // The random-song button is usable only when more than two songs are opened, e.g. a count
        // of 2 disables it and 3 enables it.
        if (gameController.openedSongs.Count <= 2)
        {
            GameObject.Find("mRandom").GetComponent<Button>().interactable = false;
        }
        else
        {
            GameObject.Find("mRandom").GetComponent<Button>().interactable = true;
        }
    }

    public void closeShop()
    {
        // Shop buttons are refreshed before the panel is hidden; the Escape handler in AdAndTapdaq
        // also comes through here.
        gameController.updateShopButtons();
        var UI = GameObject.FindGameObjectWithTag("UI");
        Transform shopPanel = UI.transform.GetChild(2);
        shopPanel.gameObject.SetActive(false);
        Transform mainMenuPanel = UI.transform.GetChild(0);
        mainMenuPanel.gameObject.SetActive(true);
    }

    public void itemButton1()
    {
        SPlayerPrefs.SetString("song", "mOriginal");

        gameController.song = SPlayerPrefs.GetString("song");

        closeShop();

        gameController.playEnterMusic();
    }
    /// <summary>
    /// "mRandom" is stored first, but with two or fewer opened songs itemButton1 overwrites it with
    /// "mOriginal" and closes the shop again.
    /// </summary>
    public void itemButtonRundom()
    {
        SPlayerPrefs.SetString("song", "mRandom");

        gameController.song = SPlayerPrefs.GetString("song");

        closeShop();

        if (gameController.openedSongs.Count <= 2)
        {
            itemButton1();
        }
        else
        {
            gameController.getAndPLayRandomMelody();
        }
    }

    /// <summary>
    /// Acts only when the given name matches the UI object currently selected in the event system.
    /// Its children 0, 1 and 2 are the not-paid, paid and selected states, checked in that order,
    /// and only the first active one is acted on.
    /// </summary>
    public void itemButton(string name) //for openning
    {

        if (EventSystem.current.currentSelectedGameObject.name == name)
        {
            Transform notPaid = EventSystem.current.currentSelectedGameObject.transform.GetChild(0);
            Transform paid = EventSystem.current.currentSelectedGameObject.transform.GetChild(1);
            Transform selected = EventSystem.current.currentSelectedGameObject.transform.GetChild(2);

            if (notPaid.gameObject.activeInHierarchy)
            {
                // A purchase costs 50 coins; with fewer, nothing changes. For example, 120 coins
                // become 70, which is saved, read back and shown.
                if (gameController.coins >= 50)
                {

                    gameController.CoinsHelpText.text = "-50";

                    // Turning the help text off and then on again re-enables it even when it was
                    // already active.
                    gameController.CoinsHelpText.gameObject.SetActive(false);
                    gameController.CoinsHelpText.gameObject.SetActive(true);

                    gameController.coins = gameController.coins - 50;
                    SPlayerPrefs.SetInt("coins", gameController.coins);
                    gameController.coins = SPlayerPrefs.GetInt("coins");

                    gameController.CoinsText.text = gameController.coins.ToString();

                    gameController.saveOpenedSong(name);

                    notPaid.gameObject.SetActive(false);
                    paid.gameObject.SetActive(true);

                    // The purchase may have raised the opened-song count above two, so the random
                    // button rule is applied again here.
                    if (gameController.openedSongs.Count <= 2)
                    {
                        GameObject.Find("mRandom").GetComponent<Button>().interactable = false;
                    }
                    else
                    {
                        GameObject.Find("mRandom").GetComponent<Button>().interactable = true;
                    }
                }
            }
            else if (paid.gameObject.activeInHierarchy)
            {
                // A paid item becomes the current song, is saved as opened, switches to its
                // selected state, and the shop closes with music playing.
                SPlayerPrefs.SetString("song", name);
                gameController.song = SPlayerPrefs.GetString("song");

                gameController.saveOpenedSong(name);

                paid.gameObject.SetActive(false);
                selected.gameObject.SetActive(true);
                closeShop();
                gameController.playEnterMusic();
            }
            else if (selected.gameObject.activeInHierarchy)
            {
                // An item that is already selected only closes the shop and plays the music.
                closeShop();
                gameController.playEnterMusic();
            }
        }

    }

    public void retryButton()
    {
        // Reloads the scene asynchronously, which recreates its objects and runs their Awake and
        // Start again.
        SceneManager.LoadSceneAsync("Scene1");
    }

    /// <summary>
    /// Steps the mode down by one, 1 to 0 or 2 to 1; at 0 nothing happens. The mode is set before
    /// the calls that follow, so they run with the new value.
    /// </summary>
    public void changeGameModeLeftButton()
    {
        if (gameController.currentGameMode == 0)
        {
            //left button hided
        }
        else if (gameController.currentGameMode == 1)
        {
            gameController.currentGameMode = 0;
            // StopCoroutine with a string only stops coroutines started with the same string
            // overload, which is why both calls use the name "LerpColor".
            gameController.StopCoroutine("LerpColor");
            gameController.GenerateRandomColor();
            gameController.StartCoroutine("LerpColor");
            pg_and_gc_controller.setCurrentTable();
            gameHelpers.getBestScore();
            gameController.assignPrefs();
            // Every child of GameParts is destroyed before SpawnGameMode builds the new mode's
            // objects.
            foreach (Transform part in gameController.GameParts.transform)
            {
                Destroy(part.gameObject);
            }
            // FindGameObjectWithTag returns a single object, so only one particle system is
            // removed per switch.
            Destroy(GameObject.FindGameObjectWithTag("ParticleSystem"));
            gameController.SpawnGameMode();

        }
        else if (gameController.currentGameMode == 2)
        {
            gameController.currentGameMode = 1;

            gameController.StopCoroutine("LerpColor");
            gameController.GenerateRandomColor();
            gameController.StartCoroutine("LerpColor");

            pg_and_gc_controller.setCurrentTable();

            gameHelpers.getBestScore();
            gameController.assignPrefs();
            foreach (Transform part in gameController.GameParts.transform)
            {
                Destroy(part.gameObject);
            }
            Destroy(GameObject.FindGameObjectWithTag("ParticleSystem"));
            gameController.SpawnGameMode();
        }
    }

    /// <summary>
    /// Steps the mode up by one, 0 to 1 or 1 to 2; at 2 nothing happens. It uses the same reset
    /// sequence as the left button.
    /// </summary>
    public void changeGameModeRightButton()
    {
        if (gameController.currentGameMode == 0)
        {
            gameController.currentGameMode = 1;

            gameController.StopCoroutine("LerpColor");
            gameController.GenerateRandomColor();
            gameController.StartCoroutine("LerpColor");

            pg_and_gc_controller.setCurrentTable();

            gameHelpers.getBestScore();
            gameController.assignPrefs();
            foreach (Transform part in gameController.GameParts.transform)
            {
                Destroy(part.gameObject);
            }
            Destroy(GameObject.FindGameObjectWithTag("ParticleSystem"));
            gameController.SpawnGameMode();
        }
        else if (gameController.currentGameMode == 1)
        {
            gameController.currentGameMode = 2;
            gameController.StopCoroutine("LerpColor");
            gameController.GenerateRandomColor();
            gameController.StartCoroutine("LerpColor");

            pg_and_gc_controller.setCurrentTable();
            gameHelpers.getBestScore();
            gameController.assignPrefs();
            foreach (Transform part in gameController.GameParts.transform)
            {
                Destroy(part.gameObject);
            }
            Destroy(GameObject.FindGameObjectWithTag("ParticleSystem"));
            gameController.SpawnGameMode();
        }
        else if (gameController.currentGameMode == 2)
        {
            //right button hided
        }
    }
    /// <summary>
    /// Toggles isSoundOn and saves it as the string "true" or "false" in PlayerPrefs, not
    /// SPlayerPrefs. It enables or disables only the first AudioSource on "SoundManager" and swaps
    /// the button sprite; turning sound on also restarts the enter music.
    /// </summary>
    public void SoundOnOff()
    {
        if (gameController.isSoundOn == true)
        {
            PlayerPrefs.SetString("isSoundOn", "false");
            gameController.isSoundOn = false;

            AudioSource[] av = GameObject.Find("SoundManager").GetComponents<AudioSource>();
            av[0].enabled = false;

            Image img = GameObject.Find("Sound_button").GetComponent<Image>();
            img.sprite = gameController.SoundOff;

            print("SOUNDOFF");
        }
        else
        {
            PlayerPrefs.SetString("isSoundOn", "true");
            gameController.isSoundOn = true;

            AudioSource[] av = GameObject.Find("SoundManager").GetComponents<AudioSource>();
            av[0].enabled = true;

            Image img = GameObject.Find("Sound_button").GetComponent<Image>();
            img.sprite = gameController.SoundOn;

            gameController.playEnterMusic();

            print("SOUNDON");
        }
    }

    public void LikeUsButton()
    {
        Application.OpenURL("https://www.facebook.com/melnevan");
    }
    public void RateUsButton()
    {
        print("RateUsButton");

        Application.OpenURL("market://details?id=com.melnevan.balance");
    }

    /// <summary>
    /// The message text depends on the mode, with a generic one for any other value. The share
    /// includes the GameController's Score and the path of BestForToday.png under the persistent
    /// data path.
    /// </summary>
    public void ShareButton()
    {
        var message = " My best is ";
        if (gameController.currentGameMode == 0)
        {
            message = " My best in Original mode is ";
        }
        else if (gameController.currentGameMode == 1)
        {
            message = " My best in Modern mode is ";
        }
        else if (gameController.currentGameMode == 2)
        {
            message = " My best in Merry Christmas mode is ";
        }
        NativeShare.Share("Balance Game." + message + gameController.Score + ", " + "can you do better? " 
            + "https://play.google.com/store/apps/details?id=com.melnevan.balance", Application.persistentDataPath + "/BestForToday.png", "https://play.google.com/store/apps/details?id=com.melnevan.balance", "My Best in Balance");
    }

}
