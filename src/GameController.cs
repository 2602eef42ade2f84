/*
 * Runs a physics stacking game in Unity: on start it reads stored settings (game mode, sound,
 * song, coins), applies mode-specific physics and spawn values, instantiates the board and
 * cylinder, and plays the entry music. Each StackBlock call drops the current moving block into
 * physics, raises the spawn height and camera, and spawns the next block on the opposite side;
 * SpawnBlock also fires score-based events (background fade, board growth, coins). Update watches
 * the board's tilt and fades the cylinder's color through coroutines. The pieces share state
 * through fields such as newBlock, isLeft, currentYpos, nextNote and ChangedColorCylinder, and
 * Start must run assignPrefs before SpawnGameMode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene controller; it expects a GameHelpers component on the same object plus scene objects named
/// "SoundManager" and "Sound_button", which Start looks up without null checks.
/// </summary>
public class GameController : MonoBehaviour
{
    private GameHelpers gameHelpers;
    private Buttons buttons;
    public GameObject Block, Cylinder, BoardBlock, Board, ParticleSystemPref;
    public Vector3 LeftSpawnPos, RightSpawnPos;
    public GameObject planeTrigger, GameParts;


    public GameObject nBoard, nCylinder, onlyBoard;
    /// <summary>
    /// Height at which both spawn points sit; SpawnGameMode seeds it from LeftSpawnPos.y and
    /// ChangeYpos raises it by deltaCurrentYpos on every stack.
    /// </summary>
    public float currentYpos;

    private float duration = 20.00f;
    /// <summary>
    /// Seconds waited between steps of the LerpColor and LerpCylinderColor fades.
    /// </summary>
    private float smoothness = 0.01f;

    /// <summary>
    /// Side for the next spawn; false at start, so the first block from SpawnBlock appears at
    /// RightSpawnPos, then sides alternate.
    /// </summary>
    private bool isLeft;
    /// <summary>
    /// Block currently being placed; SpawnBlock reads its tag before replacing it, so it must
    /// already reference an object before the first SpawnBlock call.
    /// </summary>
    public GameObject newBlock;

    public int Score;
    public Text ScoreText;
    public int BestScore;
    public Text BestScoreText;

    public GameObject ShareScreenCaption;
    public Text BestScoreForTodayText;
    public GameObject BestScoreForTodayScreenShotObject;

    private GameObject[] allPreviousBlocks;
    public Material coinMaterial;

    public Color RandomColorForLerp;
    /// <summary>
    /// Position 1..12 in the twelve-step note cycle that playMusic walks for the "mOriginal" song.
    /// </summary>
    int nextNote = 1;
    /// <summary>
    /// True while no cylinder fade is running; Update clears it before starting LerpCylinderColor
    /// and the coroutine sets it back when done, so only one fade runs at a time.
    /// </summary>
    bool ChangedColorCylinder = true;

    public bool isSoundOn;
    public Sprite SoundOn, SoundOff;
    public GameObject Sound_button;

    public bool hasShowedInterstitial;
    public int isADShow;

    /// <summary>
    /// Keys of unlocked songs, persisted as one comma-joined string under "openedSongs", so names
    /// must not contain commas.
    /// </summary>
    public List<String> openedSongs = new List<string>();
    public String song;

    public Text CoinsText;
    public Text CoinsHelpText;
    public int coins;

    // MGame Data
    public float spawnerYPos;
    /// <summary>
    /// Added to the global Physics.sleepThreshold each time the board grows, while Score is below
    /// 150.
    /// </summary>
    public float deltaSleepThresholdProgress;
    /// <summary>
    /// Vertical gap between a board block and the one AddBoardBlocksDynamic places above it.
    /// </summary>
    public float deltaBoardBlockYPos;

    /// <summary>
    /// Rise of the spawn height and camera per stacked block.
    /// </summary>
    public float deltaCurrentYpos;
    /// <summary>
    /// Board grows when Score is a multiple of this; it is used as a modulo divisor, so it must be
    /// non-zero, which assignPrefs ensures for modes 0, 1 and 2.
    /// </summary>
    public int deltaGenerateBoardBlock;
    public Color blockColor;
    public int currentGameMode;
    public bool isGameOn;
    public GameObject AllBlocks;
    public float InitMass;
    public List<GameObject> Last10Blocks = new List<GameObject>();

    void Awake()
    {
        // An empty string read marks the key as never written; seeding it with 0 makes the next
        // GetInt return Classic mode on first launch.
        if (SPlayerPrefs.GetString("currentGameMode") == string.Empty)
        {
            SPlayerPrefs.SetInt("currentGameMode", 0);
        }
        currentGameMode = SPlayerPrefs.GetInt("currentGameMode");
        Application.targetFrameRate = 60;
        // 0.02 s per physics step gives 50 fixed updates per second, independent of the 60 fps
        // render target.
        Time.fixedDeltaTime = 0.02f;

        gameHelpers = GetComponent<GameHelpers>();
    }

    void Start()
    {
        // Sound flags use plain PlayerPrefs as strings, while mode, song, songs list and coins go
        // through SPlayerPrefs.
        gameHelpers.getBestScore();

        // Initial Sound ON/OFF Setup
        if (PlayerPrefs.GetString("isSoundOn")  == string.Empty)
        {
            PlayerPrefs.SetString("isSoundOn", "true");
        }
        if (PlayerPrefs.GetString("isMusicOn") == string.Empty)
        {
            PlayerPrefs.SetString("isMusicOn", "true");
        }
        // bool.Parse accepts only "true" or "false" (any case) and throws on anything else, so the
        // defaults above must be written first.
        isSoundOn = bool.Parse(PlayerPrefs.GetString("isSoundOn"));
        if (isSoundOn)
        {
            // Only the first AudioSource on SoundManager is toggled; GameObject.Find returns null
            // if either named object is absent, which would throw here.
            AudioSource[] MySources = GameObject.Find("SoundManager").GetComponents<AudioSource>();
            MySources[0].enabled = true;
                Image image = GameObject.Find("Sound_button").GetComponent<Image>();
                image.sprite = SoundOn;
        }
        else
        {
            AudioSource[] MySources = GameObject.Find("SoundManager").GetComponents<AudioSource>();
            MySources[0].enabled = false;
                Image image = GameObject.Find("Sound_button").GetComponent<Image>();
                image.sprite = SoundOff;
        }

        // First-run defaults: the selected song becomes "mOriginal" and both "mOriginal" and
        // "mRandom" are unlocked, giving the stored list "mOriginal,mRandom".
        if (SPlayerPrefs.GetString("song") == string.Empty)
        {
            SPlayerPrefs.SetString("song", "mOriginal");
        }
        if (SPlayerPrefs.GetString("openedSongs") == string.Empty)
        {
            saveOpenedSong("mOriginal");
            saveOpenedSong("mRandom");
        }
        if (SPlayerPrefs.GetString("coins") == string.Empty)
        {
            SPlayerPrefs.SetInt("coins", 0);
        }

        // assignPrefs must precede SpawnGameMode, which instantiates the prefabs it picks and
        // copies LeftSpawnPos.y into currentYpos.
        assignPrefs();
        SpawnGameMode();
        InitMass = 2;
        isGameOn = false;
        // song is read before playEnterMusic, which branches on it.
        song = SPlayerPrefs.GetString("song");
        coins = SPlayerPrefs.GetInt("coins");
        CoinsText.text = coins.ToString();
        getListOfOpenedSongs();

        playEnterMusic();
        gameHelpers.animShopButton();
        // Set up initial block
        isLeft = false;
        Score = 0;
        ChangedColorCylinder = true;
        nextNote = 1;
        GenerateRandomColor();
        // The first background color is set directly; later changes fade in through LerpColor.
        Camera.main.GetComponent<Camera>().backgroundColor = RandomColorForLerp;
    }

    /// <summary>
    /// Sets physics, spawn points, growth tuning and prefab choices for the current mode, indexing
    /// the GameModeParts arrays by mode 0, 1 or 2; any other mode value leaves all of these
    /// untouched.
    /// </summary>
    public void assignPrefs() {
        if (currentGameMode == 0) // Classic
        {
            // Physics Params
            Physics.defaultSolverIterations = 50;
            Physics.sleepThreshold = 0.1f;
            LeftSpawnPos = new Vector3(-0.95f, 1.0f, 0);
            RightSpawnPos = new Vector3(0.95f, 1.0f, 0);

            //GameMode params
            deltaSleepThresholdProgress = 0.00f;
            deltaBoardBlockYPos = 0.1f;
            deltaCurrentYpos = 0.008f;
            deltaGenerateBoardBlock = 15;
            Board = GameModeParts.instance.boards[0];
            Cylinder = GameModeParts.instance.cylinders[0];
            BoardBlock = GameModeParts.instance.boardBlocks[0];
            Block = GameModeParts.instance.blocks[0];
            ParticleSystemPref = GameModeParts.instance.particleSystems[0];
        } else if (currentGameMode == 1)  // Ojisan
        {
            // Physics Params
            Physics.defaultSolverIterations = 50;
            Physics.sleepThreshold = 0.01f;
            LeftSpawnPos = new Vector3(-0.95f, 1.5f, 0);
            RightSpawnPos = new Vector3(0.95f, 1.5f, 0);
            
            //GameMode params
            deltaSleepThresholdProgress = 0.008f;
            deltaBoardBlockYPos = 0.15f;
            deltaCurrentYpos = 0.012f;
            deltaGenerateBoardBlock = 12;
            Board = GameModeParts.instance.boards[1];
            Cylinder = GameModeParts.instance.cylinders[1];
            BoardBlock = GameModeParts.instance.boardBlocks[1];
            Block = GameModeParts.instance.blocks[1];
            ParticleSystemPref = GameModeParts.instance.particleSystems[1];
        } else if (currentGameMode == 2)
        {   // Merry Christmas
            Physics.defaultSolverIterations = 50;
            Physics.sleepThreshold = 0.01f;
            // This mode also offsets spawn points on z by -0.15.
            LeftSpawnPos = new Vector3(-0.95f, 1.5f, -0.15f);
            RightSpawnPos = new Vector3(0.95f, 1.5f, -0.15f);

            //GameMode params
            deltaSleepThresholdProgress = 0.003f;
            deltaBoardBlockYPos = 0.15f;
            deltaCurrentYpos = 0.040f;
            deltaGenerateBoardBlock = 4;
            Board = GameModeParts.instance.boards[2];
            Cylinder = GameModeParts.instance.cylinders[2];
            BoardBlock = GameModeParts.instance.boardBlocks[2];
            // Random.Range with ints excludes the upper bound, so one of indexes 0, 1 or 2 is
            // picked once per assignPrefs call and every block spawned afterwards uses that same
            // prefab.
            Block = GameModeParts.instance.MerryChristmasBlocks[UnityEngine.Random.Range(0, 3)];
            ParticleSystemPref = GameModeParts.instance.particleSystems[2];
            
        }
    } 

    /// <summary>
    /// Picks the color for the next spawned block; SpawnBlock applies it in every mode but 2, where
    /// the prefab keeps its own material.
    /// </summary>
    public void generateBlockRandomColor() {
        if (currentGameMode == 0)
        {
            // Classic: each RGB channel is drawn from 0.2 to 0.5, giving dark muted tones, and
            // alpha from 0.5 to 1.
            blockColor = new Color ((UnityEngine.Random.Range(0.2f, 0.5f)), (UnityEngine.Random.Range(0.2f, 0.5f)), (UnityEngine.Random.Range(0.2f, 0.5f)), UnityEngine.Random.Range(0.5f, 1));
        } else if (currentGameMode == 1)
        {
            // Other modes: random hue with saturation and value fixed at 0.5.
            blockColor = Color.HSVToRGB(UnityEngine.Random.Range(0.01f, 0.99f), 0.5f, 0.5f);
        }
        else
        {
            blockColor = Color.HSVToRGB(UnityEngine.Random.Range(0.01f, 0.99f), 0.5f, 0.5f);
        }
    }

    /// <summary>
    /// Instantiates the mode's particle system, board and cylinder at their prefab transforms;
    /// board and cylinder are parented under GameParts, the particle system is left at the scene
    /// root. Each call creates new copies.
    /// </summary>
    public void SpawnGameMode () {
        Instantiate (ParticleSystemPref, ParticleSystemPref.transform.position, ParticleSystemPref.transform.rotation);
        nBoard = Instantiate(Board, Board.transform.position, Board.transform.rotation);
        nBoard.transform.parent = GameParts.transform;
        // The board prefab must have a child at index 0; that child's z rotation drives the
        // cylinder color in Update.
        onlyBoard = nBoard.transform.GetChild(0).gameObject;
        nCylinder = Instantiate(Cylinder, Cylinder.transform.position, Cylinder.transform.rotation);
        nCylinder.transform.parent = GameParts.transform;
        // Spawn height starts at the mode's spawn y (1.0 in Classic, 1.5 otherwise) and only grows
        // from here.
        currentYpos = LeftSpawnPos.y;
    }

    /// <summary>
    /// The stored string is rewritten from the in-memory list, so the list should already hold the
    /// stored songs before a call; a name already present is not added again and nothing is
    /// written.
    /// </summary>
    public void saveOpenedSong(string name)
    {
        if (openedSongs.Contains (name))
        {
        }
        else
        {
            openedSongs.Add(name);
            var pr = string.Join(",", openedSongs.ToArray());
            SPlayerPrefs.SetString("openedSongs", pr);
        }
        // Reloading from storage replaces openedSongs with a fresh list split from the stored
        // string.
        getListOfOpenedSongs();
    }

    /// <summary>
    /// Leaves openedSongs unchanged when nothing is stored; otherwise splits on commas, so
    /// "mOriginal,mRandom" becomes two entries.
    /// </summary>
    public void getListOfOpenedSongs ()
    {
        if (SPlayerPrefs.GetString("openedSongs") != string.Empty)
        {
            var pr = SPlayerPrefs.GetString("openedSongs");
            string[] info = pr.Split(',');
            openedSongs = info.ToList();
        }
    }

    /// <summary>
    /// Each shop button tagged "ItemButton" is matched by its object name against song keys and
    /// must have at least three children; exactly one of them is shown: child 2 for the selected
    /// unlocked song, child 1 for other unlocked songs, child 0 for locked ones.
    /// </summary>
    public void updateShopButtons()
    {
        GameObject[] ItemButtons = GameObject.FindGameObjectsWithTag("ItemButton");
        foreach (GameObject ItemButton in ItemButtons)
        {
            if (openedSongs.Contains (ItemButton.name) && song == ItemButton.name)
            {
                ItemButton.transform.GetChild(0).gameObject.SetActive(false);
                ItemButton.transform.GetChild(1).gameObject.SetActive(false);
                ItemButton.transform.GetChild(2).gameObject.SetActive(true);
            }
            else if (openedSongs.Contains(ItemButton.name) && song != ItemButton.name)
            {
                ItemButton.transform.GetChild(0).gameObject.SetActive(false);
                ItemButton.transform.GetChild(1).gameObject.SetActive(true);
                ItemButton.transform.GetChild(2).gameObject.SetActive(false);
            }
            else
            {
                ItemButton.transform.GetChild(0).gameObject.SetActive(true);
                ItemButton.transform.GetChild(1).gameObject.SetActive(false);
                ItemButton.transform.GetChild(2).gameObject.SetActive(false);
            }
        }
    }

    public void getAndPLayRandomMelody()
    {
        // More than two entries means at least one song besides the two defaults, assuming both
        // defaults are in the list.
        if (song == "mRandom" && openedSongs.Count > 2)
        {
            // Works on a copy so removing the defaults leaves openedSongs intact. Example:
            // {mOriginal, mRandom, m3} becomes {m3}, Range(0, 1) returns 0, and m3 is played if a
            // clip in Melodies has that name.
            List<string> openedSongsList = new List<string>(openedSongs);
            openedSongsList.Remove("mRandom");
            openedSongsList.Remove("mOriginal");
            string randomMusicKey = openedSongsList[UnityEngine.Random.Range(0, openedSongsList.Count)];
            // Every clip whose name equals the key is played; if none matches, nothing plays.
            foreach (AudioClip melody in Sounds.instance.Melodies)
            {
                if (melody.name == randomMusicKey) {
                    SoundManagerScript.instance.PlaySingle(melody);
                }
            }
        }
    }
    /// <summary>
    /// Plays the selected song once on entry. The sound check compares the stored string to "true"
    /// exactly, so it is case-sensitive, unlike the bool.Parse in Start.
    /// </summary>
    public void playEnterMusic()
    {
        if ((GameObject.Find("SoundManager") != null) && PlayerPrefs.GetString("isSoundOn") == "true")
        {
            if (song == "mRandom")
            {
                getAndPLayRandomMelody();
            }
            // "mOriginal" plays Original_other[0] here and Original_other[1] in playStartMusic,
            // and its notes are then driven per stack by playMusic.
            if (song == "mOriginal")
            {
                SoundManagerScript.instance.RandomizeSfx(Sounds.instance.Original_other[0]);
            }
            // Keys "m1" to "m36" map to Melodies[0] to Melodies[35], index = number minus one;
            // since song holds one value, at most one branch runs.
            if (song == "m1")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[0]);
            }
            if (song == "m2")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[1]);
            }
            if (song == "m3")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[2]);
            }
            if (song == "m4")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[3]);
            }
            if (song == "m5")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[4]);
            }
            if (song == "m6")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[5]);
            }
            if (song == "m7")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[6]);
            }
            if (song == "m8")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[7]);
            }
            if (song == "m9")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[8]);
            }
            if (song == "m10")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[9]);
            }
            if (song == "m11")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[10]);
            }
            if (song == "m12")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[11]);
            }
            if (song == "m13")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[12]);
            }
            if (song == "m14")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[13]);
            }
            if (song == "m15")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[14]);
            }
            if (song == "m16")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[15]);
            }
            if (song == "m17")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[16]);
            }
            if (song == "m18")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[17]);
            }
            if (song == "m19")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[18]);
            }
            if (song == "m20")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[19]);
            }
            if (song == "m21")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[20]);
            }
            if (song == "m22")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[21]);
            }
            if (song == "m23")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[22]);
            }
            if (song == "m24")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[23]);
            }
            if (song == "m25")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[24]);
            }
            if (song == "m26")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[25]);
            }
            if (song == "m27")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[26]);
            }
            if (song == "m28")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[27]);
            }
            if (song == "m29")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[28]);
            }
            if (song == "m30")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[29]);
            }
            if (song == "m31")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[30]);
            }
            if (song == "m32")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[31]);
            }
            if (song == "m33")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[32]);
            }
            if (song == "m34")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[33]);
            }
            if (song == "m35")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[34]);
            }
            if (song == "m36")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[35]);
            }
        }
        else
        {
            Debug.Log("SoundManager not Assign or OFF");
        }
    }

    /// <summary>
    /// Only the "mOriginal" song has a start cue; other songs play nothing here.
    /// </summary>
    public void playStartMusic()
    {
        if ((GameObject.Find("SoundManager") != null) && PlayerPrefs.GetString("isSoundOn") == "true")
        {
            if (song == "mOriginal")
            {
                SoundManagerScript.instance.RandomizeSfx(Sounds.instance.Original_other[1]);
            }
        }
        else
        {
            Debug.Log("SoundManager not Assign or OFF");
        }
    }

    /// <summary>
    /// Plays one note per stacked block, but only for "mOriginal"; other songs leave nextNote
    /// unchanged.
    /// </summary>
    void playMusic()
    {
        if ((GameObject.Find("SoundManager") != null) && PlayerPrefs.GetString("isSoundOn") == "true")
        {
            if (song == "mOriginal") {
                // The cycle plays Original indexes 0,1,2,0,1,2,3,4,5,3,4,5 and then returns to
                // step 1, so Original needs at least six clips.
                if (nextNote == 1)
                {
                    SoundManagerScript.instance.RandomizeSfx(Sounds.instance.Original[0]);
                    nextNote += 1;
                }
                else if (nextNote == 2)
                {
                    SoundManagerScript.instance.RandomizeSfx(Sounds.instance.Original[1]);
                    nextNote += 1;
                }
                else if (nextNote == 3)
                {
                    SoundManagerScript.instance.RandomizeSfx(Sounds.instance.Original[2]);
                    nextNote += 1;
                }
                else if (nextNote == 4)
                {
                    SoundManagerScript.instance.RandomizeSfx(Sounds.instance.Original[0]);
                    nextNote += 1;
                }
                else if (nextNote == 5)
                {
                    SoundManagerScript.instance.RandomizeSfx(Sounds.instance.Original[1]);
                    nextNote += 1;
                }
                else if (nextNote == 6)
                {
                    SoundManagerScript.instance.RandomizeSfx(Sounds.instance.Original[2]);
                    nextNote += 1;
                }
                else if (nextNote == 7)
                {
                    SoundManagerScript.instance.RandomizeSfx(Sounds.instance.Original[3]);
                    nextNote += 1;
                }
                else if (nextNote == 8)
                {
                    SoundManagerScript.instance.RandomizeSfx(Sounds.instance.Original[4]);
                    nextNote += 1;
                }
                else if (nextNote == 9)
                {
                    SoundManagerScript.instance.RandomizeSfx(Sounds.instance.Original[5]);
                    nextNote += 1;
                }
                else if (nextNote == 10)
                {
                    SoundManagerScript.instance.RandomizeSfx(Sounds.instance.Original[3]);
                    nextNote += 1;
                }
                else if (nextNote == 11)
                {
                    SoundManagerScript.instance.RandomizeSfx(Sounds.instance.Original[4]);
                    nextNote += 1;
                }
                else if (nextNote == 12)
                {
                    SoundManagerScript.instance.RandomizeSfx(Sounds.instance.Original[5]);
                    nextNote = 1;
                }
            }
            
        }
        else
        {
            Debug.Log("SoundManager not Assign");
        }
    }

    /// <summary>
    /// SpawnBlock runs before StackBlock increments Score, so it sees the count before this stack.
    /// Example: the 15th stack sees 14 and awards a coin; the 16th sees 15 and starts a background
    /// fade and, in Classic, grows the board.
    /// </summary>
    public void SpawnBlock()
    {
        // Lerp Color Every 15 Blocks
        if (Score % 15 == 0 && Score != 0)
        {
            // Coroutines started and stopped by string name, so a new fade cancels one still
            // running.
            StopCoroutine("LerpColor");
            GenerateRandomColor();
            StartCoroutine("LerpColor");
        }
        if (Score % deltaGenerateBoardBlock == 0 && Score != 0)
        {
            // Sleep threshold growth by mode: Classic adds 0; Ojisan adds 0.008 at Scores 12 to
            // 144, twelve times, ending at 0.106; mode 2 adds 0.003 at Scores 4 to 148,
            // thirty-seven times, ending at 0.121.
            AddBoardBlocksDynamic();
            if (Score < 150) {
                Physics.sleepThreshold += deltaSleepThresholdProgress;
            }
        }

        if (Score % 14 == 0 && Score != 0)
        {
            CoinsHelpText.text = "+1";
            // Deactivating then reactivating the object makes it receive its disable and enable
            // callbacks again even when it was already active.
            CoinsHelpText.gameObject.SetActive(false);
            CoinsHelpText.gameObject.SetActive(true);
            coins += 1;
            SPlayerPrefs.SetInt("coins", coins);
            // The coin count is read back from storage after saving, so the label shows the stored
            // value.
            coins = SPlayerPrefs.GetInt("coins");
            CoinsText.text = coins.ToString();
        }

        // Only a block still tagged "Block" is retagged "PreviousBlock", which is the tag
        // MakeAllKinematic and MakeAllUnKinematic search for.
        if (newBlock.tag == "Block")
        {
            newBlock.tag = "PreviousBlock";
        }
        if (isLeft)
        {
            newBlock = Instantiate(Block, LeftSpawnPos, Quaternion.identity);
            newBlock.transform.parent = AllBlocks.transform;
            generateBlockRandomColor();
            if (currentGameMode == 2) {
            }
            else {
                // Reading .material gives this renderer its own material instance, so coloring one
                // block does not recolor the prefab or other blocks.
                newBlock.GetComponent<MeshRenderer>().material.color = blockColor;
            }
            // The added movator component stays until StackBlock destroys it when the block is
            // dropped.
            newBlock.AddComponent<movator>();
            isLeft = false;
        }
        else
        {
            newBlock = Instantiate(Block, RightSpawnPos, Quaternion.identity);
            newBlock.transform.parent = AllBlocks.transform;
            generateBlockRandomColor();
            if (currentGameMode == 2) {
            }
            else {
                newBlock.GetComponent<MeshRenderer>().material.color = blockColor;
            }
            newBlock.AddComponent<movator>();
            isLeft = true;
        }

    }

    /// <summary>
    /// Raises the spawn height and both spawn points by deltaCurrentYpos (Classic: 1.0 becomes 1.08
    /// after ten stacks) and restarts the camera move so only one runs at a time.
    /// </summary>
    public void ChangeYpos()
    {

        currentYpos += deltaCurrentYpos;
        LeftSpawnPos = new Vector3(LeftSpawnPos.x, currentYpos, LeftSpawnPos.z);
        RightSpawnPos = new Vector3(RightSpawnPos.x, currentYpos, RightSpawnPos.z);
        StopCoroutine("ChangeCameraPos");
        StartCoroutine("ChangeCameraPos");
    }

    /// <summary>
    /// The target is the camera's position at start plus deltaCurrentYpos and 0.001. Lerp clamps
    /// its factor, so with elapsedTime / 0.2 the camera reaches the target once 0.2 s have passed
    /// and is held there until the loop ends at 1 s.
    /// </summary>
    public IEnumerator ChangeCameraPos() {
        float elapsedTime = 0;
        Vector3 targetPos = Camera.main.gameObject.transform.position;
        targetPos.y += deltaCurrentYpos + 0.001f;
        while (elapsedTime < 1) {
            Vector3 newCameraPos = Vector3.Lerp(Camera.main.gameObject.transform.position, targetPos, (elapsedTime / 0.2f));
            Camera.main.gameObject.transform.position = newCameraPos;
            elapsedTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
    }
    
    /// <summary>
    /// Order matters: the current block is released to physics before SpawnBlock overwrites
    /// newBlock, and ChangeYpos runs first so the next block spawns at the raised height.
    /// </summary>
    public void StackBlock()
    {
        playMusic();
        newBlock.GetComponent<Rigidbody>().isKinematic = false;
        newBlock.GetComponent<BoxCollider>().enabled = true;
        Destroy(newBlock.GetComponent<movator>());
        ChangeYpos();
        SpawnBlock();

        if (newBlock != null)
        {
            // Score counts blocks dropped; the best score is saved as soon as it is exceeded.
            Score += 1;
            ScoreText.text = Score.ToString();
            if (Score > BestScore)
            {
                gameHelpers.setBestScore(Score);
            }
        }
    }


    /// <summary>
    /// Grows both board sides by one block. Each side is found by its "PreviousBoardBlock" tag, so
    /// exactly one object per side should carry it, and a missing one makes FindGameObjectWithTag
    /// return null and the next line throw.
    /// </summary>
    public void AddBoardBlocksDynamic()
    {
        GameObject lastBlockLeft = GameObject.FindGameObjectWithTag("PreviousBoardBlockLeft");
        Vector3 newPositionLeft = new Vector3(lastBlockLeft.transform.position.x, lastBlockLeft.transform.position.y + deltaBoardBlockYPos, lastBlockLeft.transform.position.z);
        // The top block's rotation is zeroed first, so the z read a few lines below is 0 and the
        // new block also starts level.
        lastBlockLeft.transform.localEulerAngles = new Vector3(0, 0, 0);
        
        // Setting parent afterwards keeps the world position, so the new block sits
        // deltaBoardBlockYPos above the old top (Classic: 0.1 every 15 stacks).
        GameObject nBlockRBleft = Instantiate(BoardBlock, newPositionLeft, Quaternion.identity);
        nBlockRBleft.transform.parent = lastBlockLeft.transform.parent;

        nBlockRBleft.transform.localEulerAngles = new Vector3 (0, 0, lastBlockLeft.transform.localEulerAngles.z);

        // A FixedJoint welds the new block to the old top's rigidbody, and the tags then move the
        // marker upward so the next call extends from the new block.
        nBlockRBleft.AddComponent<FixedJoint>();
        nBlockRBleft.GetComponent<FixedJoint>().connectedBody = lastBlockLeft.GetComponent<Rigidbody>();
        nBlockRBleft.tag = "PreviousBoardBlockLeft";
        lastBlockLeft.tag = "BoardBlock";

        // Now RIGHT
        GameObject lastBlockRight = GameObject.FindGameObjectWithTag("PreviousBoardBlockRight");
        Vector3 newPositionRight = new Vector3(lastBlockRight.transform.position.x, lastBlockRight.transform.position.y + deltaBoardBlockYPos, lastBlockRight.transform.position.z);
        lastBlockRight.transform.localEulerAngles = new Vector3(0, 0, 0);

        GameObject nBlockRBRight = Instantiate(BoardBlock, newPositionRight, Quaternion.identity);
        nBlockRBRight.transform.parent = lastBlockRight.transform.parent;

        nBlockRBRight.transform.localEulerAngles = new Vector3 (0, 0, lastBlockRight.transform.localEulerAngles.z);

        nBlockRBRight.AddComponent<FixedJoint>();
        nBlockRBRight.GetComponent<FixedJoint>().connectedBody = lastBlockRight.GetComponent<Rigidbody>();

        nBlockRBRight.tag = "PreviousBoardBlockRight";
        lastBlockRight.tag = "BoardBlock";
    }

    public void GenerateRandomColor()
    {
        // Random hue with saturation 0.6 and value 0.5; used for the first background and as the
        // target of each LerpColor fade.
        RandomColorForLerp = Color.HSVToRGB(UnityEngine.Random.Range(0.01f, 0.99f), 0.6f, 0.5f);
    }

    /// <summary>
    /// Each step lerps from the current background toward RandomColorForLerp with factor progress,
    /// so progress grows by frame time and the fade stops once about one second of frame time has
    /// passed.
    /// </summary>
    public IEnumerator LerpColor()
    {
        float progress = 0;
        while (progress < 1)
        {
            Camera.main.GetComponent<Camera>().backgroundColor = Color.Lerp(Camera.main.GetComponent<Camera>().backgroundColor, RandomColorForLerp, progress / 1);
            progress += Time.deltaTime;
            yield return new WaitForSeconds(smoothness);
        }
        yield break;
    }

    /// <summary>
    /// Sets each dropped block's own rigidbody sleep threshold to 1 so it sleeps at higher energy;
    /// isKinematic is left unchanged, and the block still being placed is not affected.
    /// </summary>
    public void MakeAllKinematic()
    {
        GameObject[] previousBlocks = GameObject.FindGameObjectsWithTag("PreviousBlock");
        foreach (GameObject nBlock in previousBlocks)
        {
            nBlock.GetComponent<Rigidbody>().sleepThreshold = 1;
        }
    }

    /// <summary>
    /// Clears isKinematic on every block tagged "PreviousBlock"; the block still being placed is
    /// excluded.
    /// </summary>
    public void MakeAllUnKinematic()
    {
        GameObject[] previousBlocks = GameObject.FindGameObjectsWithTag("PreviousBlock");
        foreach (GameObject nBlock in previousBlocks)
        {
            nBlock.GetComponent<Rigidbody>().isKinematic = false;
        }
    }

    /// <summary>
    /// localEulerAngles.z is in 0..360, so tilt one way reads 0–25 and the other way 335–360. Both
    /// map in 5° bands from white near level to (255,100,100) at 20–25° off; beyond 25° each way no
    /// branch matches and the cylinder keeps its color. Example: z = 12 and z = 348 both fade to
    /// (255,165,165).
    /// </summary>
    void Update()
    {
        // The flag lets a new fade start only after the previous one ends; after every fade the
        // next frame starts another toward the current band, even if the color is unchanged.
        if (onlyBoard.transform.localEulerAngles.z >= 5 && onlyBoard.transform.localEulerAngles.z < 10 && ChangedColorCylinder)
        {
            ChangedColorCylinder = false;
            Color32 targetColor = new Color32(255, 206, 206, 255);
            StartCoroutine(LerpCylinderColor(targetColor));
        }
        else if (onlyBoard.transform.localEulerAngles.z >= 10 && onlyBoard.transform.localEulerAngles.z < 15 && ChangedColorCylinder)
        {
            ChangedColorCylinder = false;
            Color32 targetColor = new Color32(255, 165, 165, 255);
            StartCoroutine(LerpCylinderColor(targetColor));
        }
        else if (onlyBoard.transform.localEulerAngles.z >= 15 && onlyBoard.transform.localEulerAngles.z < 20 && ChangedColorCylinder)
        {
            ChangedColorCylinder = false;
            Color32 targetColor = new Color32(255, 135, 135, 255);
            StartCoroutine(LerpCylinderColor(targetColor));
        }
        else if (onlyBoard.transform.localEulerAngles.z >= 20 && onlyBoard.transform.localEulerAngles.z < 25 && ChangedColorCylinder)
        {
            ChangedColorCylinder = false;
            Color32 targetColor = new Color32(255, 100, 100, 255);
            StartCoroutine(LerpCylinderColor(targetColor));
        }
        else if (onlyBoard.transform.localEulerAngles.z >= 0 && onlyBoard.transform.localEulerAngles.z < 5 && ChangedColorCylinder)
        {
            ChangedColorCylinder = false;
            Color32 targetColor = new Color32(255, 255, 255, 255);
            StartCoroutine(LerpCylinderColor(targetColor));
        }
        else if (onlyBoard.transform.localEulerAngles.z > 355 && onlyBoard.transform.localEulerAngles.z <= 360 && ChangedColorCylinder)
        {
            ChangedColorCylinder = false;
            Color32 targetColor = new Color32(255, 255, 255, 255);
            StartCoroutine(LerpCylinderColor(targetColor));
        }
        else if (onlyBoard.transform.localEulerAngles.z > 350 && onlyBoard.transform.localEulerAngles.z <= 355 && ChangedColorCylinder)
        {
            ChangedColorCylinder = false;
            Color32 targetColor = new Color32(255, 206, 206, 255);
            StartCoroutine(LerpCylinderColor(targetColor));
        }
        else if (onlyBoard.transform.localEulerAngles.z > 345 && onlyBoard.transform.localEulerAngles.z <= 350 && ChangedColorCylinder)
        {
            ChangedColorCylinder = false;
            Color32 targetColor = new Color32(255, 165, 165, 255);
            StartCoroutine(LerpCylinderColor(targetColor));
        }
        else if (onlyBoard.transform.localEulerAngles.z > 340 && onlyBoard.transform.localEulerAngles.z <= 345 && ChangedColorCylinder)
        {
            ChangedColorCylinder = false;
            Color32 targetColor = new Color32(255, 135, 135, 255);
            StartCoroutine(LerpCylinderColor(targetColor));
        }
        else if (onlyBoard.transform.localEulerAngles.z > 335 && onlyBoard.transform.localEulerAngles.z <= 340 && ChangedColorCylinder)
        {
            ChangedColorCylinder = false;
            Color32 targetColor = new Color32(255, 100, 100, 255);
            StartCoroutine(LerpCylinderColor(targetColor));
        }
    }

    /// <summary>
    /// Runs twenty steps with factor 0, 0.05, ... 0.95, each lerping from the cylinder's current
    /// color, so the last step covers 95% of what remains; it then sets the flag so Update may
    /// start the next fade.
    /// </summary>
    IEnumerator LerpCylinderColor(Color32 endColor)
    {
        float progress = 0;
        var increment = 0.05f;

        while (progress < 1)
        {
            nCylinder.GetComponent<Renderer>().material.color = Color.Lerp(nCylinder.GetComponent<Renderer>().material.color, endColor, progress);
            progress += increment;
            yield return new WaitForSeconds(smoothness);
        }

        ChangedColorCylinder = true;
        yield break;
    }

    
}
