/*
 * Drives the game the way a player and its host would: Program.Launch starts Scene1,
 * Program.Command sends text commands such as start, tap, shop or retry, and Engine.Tap and
 * Engine.Frame step input and frames by hand. Each test then reads the outcome from active scene
 * objects, the strings saved in PlayerPrefs, or the console text captured by Output. Launch has to
 * come before any command, and a second Launch starts again over the data the first one saved.
 * Parallel runs are switched off because the tests share the static scene, the saved data and
 * Console.Out.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The game played through Scene1 and the host's commands, with the saved data in a fresh folder.
public class GameTests
{
    /// <summary>
    /// xUnit builds a new instance for every test, so each test gets its own empty folder named by
    /// a fresh Guid, and nothing one test saves can seed the next.
    /// </summary>
    public GameTests()
    {
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "balance-tests", Guid.NewGuid().ToString());
    }

    /// <summary>
    /// Looked up again on every access, so after a retry reloads the scene it returns the new
    /// controller and not the destroyed one.
    /// </summary>
    static GameController Game
    {
        get { return GameObject.FindWithTag("GameController").GetComponent<GameController>(); }
    }

    /// <summary>
    /// GameObject.Find returns only active objects, so a panel or arrow that is switched off counts
    /// as not shown.
    /// </summary>
    static bool Shown(string name)
    {
        return GameObject.Find(name) != null;
    }

    static string TextOf(string name)
    {
        return GameObject.Find(name).GetComponent<Text>().text;
    }

    /// <summary>
    /// A song item holds children such as Selected, Paid and NotPaid; Single throws unless exactly
    /// one of them is active, and that child's name is the item's state.
    /// </summary>
    static string ItemState(string song)
    {
        return GameObject.Find(song).transform.Cast<Transform>().Single(t => t.gameObject.activeInHierarchy).gameObject.name;
    }

    /// <summary>
    /// Gives null when the source is silent, so a test can tell that nothing plays from a clip
    /// merely being assigned.
    /// </summary>
    static string Playing()
    {
        AudioSource source = GameObject.Find("SoundManager").GetComponent<AudioSource>();
        return source.isPlaying ? source.clip.name : null;
    }

    /// <summary>
    /// Children of GameParts come first and tagged particle systems after them, which is the order
    /// the expected arrays are written in.
    /// </summary>
    static string[] Parts()
    {
        return Game.GameParts.transform.Cast<Transform>().Select(t => t.gameObject.name)
            .Concat(GameObject.FindGameObjectsWithTag("ParticleSystem").Select(o => o.name)).ToArray();
    }

    /// <summary>
    /// The old writer is put back in finally, so a test that throws inside the action doesn't leave
    /// later tests writing into a discarded StringWriter.
    /// </summary>
    static string Output(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    [Fact]
    public void Launch_SavesTheDefaultsAndShowsTheMainMenu()
    {
        Program.Launch();
        // On a first launch every default is written at once, each stored as a string.
        Assert.Equal(new[] { "0", "0", "mOriginal", "mOriginal,mRandom", "true" },
            new[] { "currentGameMode", "coins", "song", "openedSongs", "isSoundOn" }.Select(PlayerPrefs.GetString));
        Assert.Equal("ORIGINAL", TextOf("GameModeName"));
        Assert.False(Shown("LeftArrow"));
        Assert.True(Shown("RightArrow"));
        Assert.Equal("0", TextOf("Coins"));
        Assert.Equal("0", TextOf("BestScore"));
        Assert.Equal(new[] { "OriginalBoard(Clone)", "OriginalCylinder(Clone)", "OriginalParticles(Clone)" }, Parts());
        Assert.Equal("OriginalEnter", Playing());
        // The launch picks a background colour rather than leaving the camera's colour at its
        // default.
        Assert.NotEqual(default(Color), Camera.main.backgroundColor);
        Assert.False(GameObject.Find("Shop_button").GetComponent<Animator>().enabled);

        // With 0 coins the shop button stays still; with 50, the price of a song, its animator
        // runs on the next launch.
        PlayerPrefs.SetString("coins", "50");
        Program.Launch();
        Assert.True(GameObject.Find("Shop_button").GetComponent<Animator>().enabled);
    }

    [Fact]
    public void Ads_ShowABannerAndAnInterstitialEveryEighthLaunchAfterTheFirst()
    {
        string output = Output(Program.Launch);
        Assert.Contains("ad network started", output);
        Assert.Contains("banner ad shown at the bottom", output);
        // Launches two to eight show no interstitial and leave AdShowCounter at 7, so the ninth
        // launch shows one and sets the counter back to 0.
        for (int launch = 2; launch <= 8; launch++)
        {
            Assert.DoesNotContain("interstitial", Output(Program.Launch));
        }
        Assert.Equal("7", PlayerPrefs.GetString("AdShowCounter"));
        Assert.Contains("interstitial", Output(Program.Launch));
        Assert.Equal("0", PlayerPrefs.GetString("AdShowCounter"));

        // Once isADShow is "1" the banner is skipped and the counter no longer moves.
        PlayerPrefs.SetString("isADShow", "1");
        Assert.DoesNotContain("banner", Output(Program.Launch));
        Assert.Equal("0", PlayerPrefs.GetString("AdShowCounter"));
    }

    [Fact]
    public void StartButton_StartsAGameInTheChosenMode()
    {
        Program.Launch();
        // One press right picks mode 1, so start saves "1" as the mode and loads that mode's
        // leaderboard for today.
        Program.Command("right");
        string output = Output(() => Program.Command("start"));
        Assert.False(Shown("MainMenuPanel"));
        Assert.True(Shown("PlayingPanel"));
        // The first block is not placed at the right-hand spawn x.
        Assert.NotEqual(Game.RightSpawnPos.x, GameObject.FindWithTag("Block").transform.position.x);
        Assert.True(Game.GetComponent<TouchController>().enabled);
        Assert.Equal("1", PlayerPrefs.GetString("currentGameMode"));
        Assert.Equal("OriginalStart", Playing());
        Assert.Contains("leaderboard balance_modern (Today)", output);
    }

    [Fact]
    public void Tap_StacksTheMovingBlock()
    {
        Program.Launch();
        Program.Command("start");
        float cameraHeight = Camera.main.transform.position.y;
        GameObject first = GameObject.FindWithTag("Block");
        // One tap gives score 1, drops the moving block under physics as PreviousBlock, spawns the
        // next block higher, lifts the camera, saves the best score and plays the first note.
        Program.Command("tap");
        Assert.Equal("1", TextOf("Score"));
        Assert.Equal("PreviousBlock", first.tag);
        Assert.False(first.GetComponent<Rigidbody>().isKinematic);
        Assert.True(GameObject.FindWithTag("Block").transform.position.y > first.transform.position.y);
        Assert.True(Camera.main.transform.position.y > cameraHeight);
        Assert.Equal("1", PlayerPrefs.GetString("BestScore0"));
        Assert.Equal("OriginalNote1", Playing());

        // A block that has been let go is not moved sideways by later taps, while the note moves
        // on to the second.
        float released = first.transform.position.x;
        Program.Command("tap");
        Assert.Equal(released, first.transform.position.x);
        Assert.Equal("OriginalNote2", Playing());

        // a tap within a second of the last eases the camera up from where it stands, as a lone tap does
        float[] rise = new float[2];
        // Two taps in a row, each followed by two frames, must lift the camera by the same amount
        // to five decimals, so a quick second tap doesn't compound the rise.
        for (int tap = 0; tap < 2; tap++)
        {
            float height = Camera.main.transform.position.y;
            Engine.Tap();
            Engine.Frame();
            Engine.Frame();
            rise[tap] = Camera.main.transform.position.y - height;
        }
        Assert.Equal(rise[0], rise[1], 5);
    }

    [Fact]
    public void Stacking_AddsBoardBlocksACoinAndABackgroundColourOnTheirCounts()
    {
        Program.Launch();
        Program.Command("right");
        Program.Command("right");
        Program.Command("start");
        // In mode 2, after four taps there are no board blocks; the fifth adds two.
        Program.Command("tap 4");
        Assert.Empty(GameObject.FindGameObjectsWithTag("BoardBlock"));
        Program.Command("tap");
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("BoardBlock").Length);

        // Fourteen taps earn no coin; the fifteenth gives one, shown as "+1" and saved, while the
        // background only changes on the sixteenth.
        Program.Command("tap 9");
        Assert.Equal(0, Game.coins);
        Color background = Camera.main.backgroundColor;
        Program.Command("tap");
        Assert.Equal("+1", Game.CoinsHelpText.text);
        Assert.Equal("1", PlayerPrefs.GetString("coins"));
        Assert.Equal(background, Camera.main.backgroundColor);
        Program.Command("tap");
        Assert.NotEqual(background, Camera.main.backgroundColor);
    }

    [Fact]
    public void ModeArrows_SwitchTheBoardTheBestScoreAndHideAtTheEnds()
    {
        Program.Launch();
        // Written after launch, yet it shows up, because switching mode reads the best score again
        // from its own key.
        PlayerPrefs.SetString("BestScore1", "7");
        Program.Command("right");
        Assert.Equal("MODERN", TextOf("GameModeName"));
        Assert.True(Shown("LeftArrow") && Shown("RightArrow"));
        Assert.Equal("7", TextOf("BestScore"));
        Assert.Equal(new[] { "ModernBoard(Clone)", "ModernCylinder(Clone)", "ModernParticles(Clone)" }, Parts());
        Program.Command("right");
        Assert.Equal("Merry Christmas", TextOf("GameModeName"));
        Assert.False(Shown("RightArrow"));
        Assert.Equal("0", TextOf("BestScore"));
        Program.Command("left");
        Program.Command("left");
        Assert.Equal("ORIGINAL", TextOf("GameModeName"));
        Assert.Equal(new[] { "OriginalBoard(Clone)", "OriginalCylinder(Clone)", "OriginalParticles(Clone)" }, Parts());

        // two quick presses leave one background lerp running, a step a frame
        Buttons buttons = Game.GetComponent<Buttons>();
        // After the second press, two frames move the background a single 1/60 step toward
        // RandomColorForLerp from where it stood, so the two presses don't run two lerps at once.
        buttons.changeGameModeRightButton();
        Engine.Frame();
        buttons.changeGameModeLeftButton();
        Color background = Camera.main.backgroundColor;
        Engine.Frame();
        Engine.Frame();
        Assert.Equal(Color.Lerp(background, Game.RandomColorForLerp, 1 / 60f), Camera.main.backgroundColor);
        // Back at mode 0, start loads the original leaderboard.
        Assert.Contains("leaderboard balance_original", Output(() => Program.Command("start")));
    }

    [Fact]
    public void BestScore_IsKeptPerModeAndSavedOnlyWhenBeaten()
    {
        Program.Launch();
        Program.Command("start");
        // Two taps set the best to 2; a later run of one tap does not overwrite it, and mode 1
        // keeps its own best of 0.
        Program.Command("tap 2");
        Program.Command("retry");
        Program.Command("start");
        Program.Command("tap");
        Assert.Equal("2", PlayerPrefs.GetString("BestScore0"));
        Program.Command("retry");
        Program.Command("right");
        Assert.Equal("0", TextOf("BestScore"));
        Program.Command("left");
        Assert.Equal("2", TextOf("BestScore"));
    }

    [Fact]
    public void Shop_ShowsEachSongsStateAndClosesToTheMenu()
    {
        Program.Launch();
        Program.Command("shop");
        Assert.True(Shown("ShopPanel"));
        Assert.False(Shown("MainMenuPanel"));
        // With the defaults, the original song is selected, random is paid for and every other
        // song is still unpaid.
        Assert.Equal("Selected", ItemState("mOriginal"));
        Assert.Equal("Paid", ItemState("mRandom"));
        Assert.Equal("NotPaid", ItemState("m5"));
        // Random is disabled while no bought song exists for it to pick from.
        Assert.False(GameObject.Find("mRandom").GetComponent<Button>().interactable);
        Program.Command("close");
        Assert.True(Shown("MainMenuPanel"));
        Assert.False(Shown("ShopPanel"));
    }

    [Fact]
    public void BuyASong_TakesFiftyCoinsAndNeedsThem()
    {
        // At 49 coins the purchase is refused and nothing is saved.
        PlayerPrefs.SetString("coins", "49");
        Program.Launch();
        Program.Command("shop");
        Program.Command("song m1");
        Assert.Equal("49", PlayerPrefs.GetString("coins"));
        Assert.Equal("NotPaid", ItemState("m1"));

        PlayerPrefs.SetString("coins", "50");
        Program.Launch();
        Program.Command("shop");
        Program.Command("song m1");
        // At exactly 50 the purchase takes all of them, shows "-50", adds m1 to the end of
        // openedSongs and enables the random button.
        Assert.Equal("-50", Game.CoinsHelpText.text);
        Assert.Equal("0", Game.CoinsText.text);
        Assert.Equal("0", PlayerPrefs.GetString("coins"));
        Assert.Equal("Paid", ItemState("m1"));
        Assert.Equal("mOriginal,mRandom,m1", PlayerPrefs.GetString("openedSongs"));
        Assert.True(GameObject.Find("mRandom").GetComponent<Button>().interactable);
    }

    [Fact]
    public void PickASong_SavesAndPlaysItAndRandomPlaysAnOpenedOne()
    {
        // Picking a song saves it, closes the shop and plays it; picking random with m1 as the
        // only bought song plays m1.
        PlayerPrefs.SetString("openedSongs", "mOriginal,mRandom,m1");
        Program.Launch();
        Program.Command("shop");
        Program.Command("song m1");
        Assert.Equal("m1", PlayerPrefs.GetString("song"));
        Assert.False(Shown("ShopPanel"));
        Assert.Equal("m1", Playing());
        Program.Command("shop");
        Program.Command("original");
        Assert.Equal("mOriginal", PlayerPrefs.GetString("song"));
        Assert.Equal("OriginalEnter", Playing());
        Program.Command("shop");
        Program.Command("random");
        Assert.Equal("mRandom", PlayerPrefs.GetString("song"));
        Assert.Equal("m1", Playing());

        // With no bought song, random falls back to the original song and its entry clip.
        PlayerPrefs.SetString("openedSongs", "mOriginal,mRandom");
        Program.Launch();
        Program.Command("shop");
        Program.Command("random");
        Assert.Equal("mOriginal", PlayerPrefs.GetString("song"));
        Assert.Equal("OriginalEnter", Playing());
    }

    [Fact]
    public void SoundButton_SwitchesTheSourceAndIsKeptAcrossLaunches()
    {
        Program.Launch();
        // Switching sound off silences the source; after a relaunch the source stays disabled and
        // the button shows the off sprite until it is pressed again.
        Program.Command("sound");
        Assert.Null(Playing());
        Program.Launch();
        Assert.False(GameObject.Find("SoundManager").GetComponent<AudioSource>().enabled);
        Assert.Equal("SoundOff", GameObject.Find("Sound_button").GetComponent<Image>().sprite.name);
        Program.Command("sound");
        Assert.Equal("SoundOn", GameObject.Find("Sound_button").GetComponent<Image>().sprite.name);
        Assert.Equal("OriginalEnter", Playing());
        Assert.Equal("true", PlayerPrefs.GetString("isSoundOn"));
    }

    [Fact]
    public void LikeAndRate_OpenTheirPages()
    {
        // Each command prints an OpenURL line for its own page.
        Program.Launch();
        Assert.Contains("OpenURL: https://www.facebook.com/melnevan", Output(() => Program.Command("like")));
        Assert.Contains("OpenURL: market://details?id=com.melnevan.balance", Output(() => Program.Command("rate")));
    }

    [Fact]
    public void Share_HandsTheModeTheScoreTheLinkAndTheImage()
    {
        // The share text names the mode and its best score, and the image path is BestForToday.png
        // inside the persistent data folder.
        Program.Launch();
        string output = Output(() => Program.Command("share"));
        Assert.Contains("My best in Original mode is 0, can you do better?", output);
        Assert.Contains("link https://play.google.com/store/apps/details?id=com.melnevan.balance", output);
        Assert.Contains(Application.persistentDataPath + "/BestForToday.png", output);
    }

    [Fact]
    public void Retry_LoadsTheSceneAgainKeepingTheSavedChoices()
    {
        // A retry builds a new controller and returns to the menu, keeping the chosen mode and the
        // best score but no stacked blocks.
        Program.Launch();
        Program.Command("right");
        Program.Command("start");
        Program.Command("tap");
        GameController before = Game;
        Program.Command("retry");
        Assert.NotSame(before, Game);
        Assert.True(Shown("MainMenuPanel"));
        Assert.Equal("MODERN", TextOf("GameModeName"));
        Assert.Equal("1", TextOf("BestScore"));
        Assert.Empty(GameObject.FindGameObjectsWithTag("PreviousBlock"));
    }

    [Fact]
    public void BackKey_ClosesTheShopElseQuits()
    {
        // Back closes the shop first without quitting; only a second back from the menu sets
        // Engine.quit.
        Program.Launch();
        Program.Command("shop");
        Program.Command("back");
        Assert.True(Shown("MainMenuPanel"));
        Assert.False(Engine.quit);
        Program.Command("back");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void FpsLabel_ShowsMillisecondsAndFrames()
    {
        // At 60 frames a second the label shows a frame time of a sixtieth of a second together
        // with the frame rate.
        Program.Launch();
        Assert.Equal("16.6 ms (60 fps)", Engine.label);
    }

    [Fact]
    public void Cylinder_TurnsRedderBandByBandAsTheBoardTilts()
    {
        Program.Launch();
        // Tilts past 5, 10, 15 and 20 degrees lower green to 206, 165, 135 and 100 while red stays
        // full; 352 is eight degrees the other way and lands in the same band as 7, and 3 or 357
        // keep green at 255.
        var bands = new (int tilt, int green)[] { (7, 206), (12, 165), (17, 135), (22, 100), (3, 255), (352, 206), (347, 165), (342, 135), (337, 100), (357, 255) };
        foreach (var band in bands)
        {
            Program.Command("tilt " + band.tilt);
            Color color = Game.nCylinder.GetComponent<Renderer>().material.color;
            Assert.Equal(band.green / 255f, color.g, 2);
            Assert.Equal(1f, color.r, 2);
        }
    }

    [Fact]
    public void SavedData_SurvivesARestart()
    {
        // The saved file in the test folder carries mode 1, best score 1, sound off and the two
        // starting songs into the next launch.
        Program.Launch();
        Program.Command("right");
        Program.Command("sound");
        Program.Command("start");
        Program.Command("tap");
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt")));
        Program.Launch();
        Assert.Equal(1, Game.currentGameMode);
        Assert.Equal(1, Game.BestScore);
        Assert.False(Game.isSoundOn);
        Assert.Equal(new[] { "mOriginal", "mRandom" }, Game.openedSongs);
    }
}
