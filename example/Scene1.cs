/*
 * Build creates, in order, the camera, the event system, the sound objects, the hidden prefabs,
 * the three UI panels and the GameController object with its behaviours, and wires their fields to
 * one another. Engine.LoadScene clears the object list before calling it. Creation order is the
 * order that searches by name or tag, and the first frame's Awake and Start, walk through. Child
 * makes each parented object, and Label and Block add components on top of it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// Builds in code what Balance's Unity scene holds; art and audio are blank placeholders with names only.
public static class Scene1
{
    public static void Build()
    {
        GameObject mainCamera = new GameObject("Main Camera");
        // Camera.main looks up objects tagged MainCamera that have an enabled Camera.
        mainCamera.tag = "MainCamera";
        mainCamera.transform.position = new Vector3(0f, 1f, -10f);
        mainCamera.AddComponent<Camera>();
        mainCamera.AddComponent<FPSDisplay>();
        // Program's song command sets the selection through EventSystem.current, so it has to
        // point at this component.
        EventSystem.current = new GameObject("EventSystem").AddComponent<EventSystem>();

        GameObject soundManager = new GameObject("SoundManager");
        soundManager.AddComponent<AudioSource>();
        soundManager.AddComponent<SoundManagerScript>();

        Sounds sounds = new GameObject("Sounds").AddComponent<Sounds>();
        // The clip names m1 to m36 match the shop items m1 to m36 made below.
        sounds.Melodies = new AudioClip[36];
        for (int i = 0; i < 36; i++)
        {
            sounds.Melodies[i] = new AudioClip { name = "m" + (i + 1) };
        }
        sounds.Original = new AudioClip[6];
        for (int i = 0; i < 6; i++)
        {
            sounds.Original[i] = new AudioClip { name = "OriginalNote" + (i + 1) };
        }
        sounds.Original_other = new AudioClip[] { new AudioClip { name = "OriginalEnter" }, new AudioClip { name = "OriginalStart" } };

        // the prefabs, kept under an inactive holder
        GameObject prefabs = new GameObject("Prefabs");
        // An inactive parent makes every child inactive in the hierarchy. The prefabs therefore
        // get no Awake, Start or Update, and no Find or tag search returns them. Instantiate
        // copies them with no parent, so the copies are active and named with (Clone).
        prefabs.SetActive(false);
        // This object is not under the holder, so its Awake runs in the first frame and fills
        // GameModeParts.instance.
        GameModeParts parts = new GameObject("GameModeParts").AddComponent<GameModeParts>();
        parts.boards = new GameObject[3];
        parts.cylinders = new GameObject[3];
        parts.boardBlocks = new GameObject[3];
        parts.blocks = new GameObject[3];
        parts.particleSystems = new GameObject[3];
        parts.MerryChristmasBlocks = new GameObject[3];
        string[] modes = { "Original", "Modern", "MerryChristmas" };
        for (int i = 0; i < 3; i++)
        {
            parts.boards[i] = Child(prefabs, modes[i] + "Board", "Untagged", 0f, 0.9f);
            Child(parts.boards[i], "Plank", "Untagged", 0f, 0.9f);
            // The end blocks carry their own tags rather than BoardBlock.
            Child(parts.boards[i], "BoardBlockLeft", "PreviousBoardBlockLeft", -1f, 0.95f).AddComponent<Rigidbody>();
            Child(parts.boards[i], "BoardBlockRight", "PreviousBoardBlockRight", 1f, 0.95f).AddComponent<Rigidbody>();
            parts.cylinders[i] = Child(prefabs, modes[i] + "Cylinder", "Untagged", 0f, 0.5f);
            parts.cylinders[i].AddComponent<MeshRenderer>();
            parts.boardBlocks[i] = Child(prefabs, modes[i] + "BoardBlock", "Untagged", 0f, 0f);
            parts.boardBlocks[i].AddComponent<Rigidbody>();
            parts.blocks[i] = Block(prefabs, modes[i] + "Block");
            parts.particleSystems[i] = Child(prefabs, modes[i] + "Particles", "ParticleSystem", 0f, 3f);
            // Filled on each pass, but with the Christmas blocks 1 to 3 in turn, not with one
            // block per mode.
            parts.MerryChristmasBlocks[i] = Block(prefabs, "MerryChristmasBlock" + (i + 1));
        }

        GameObject ui = new GameObject("UI");
        ui.tag = "UI";
        // Creation order fixes the child indexes Program uses: 0 MainMenuPanel, 1 PlayingPanel, 2
        // ShopPanel.
        GameObject mainMenuPanel = Child(ui, "MainMenuPanel", "Untagged", 0f, 0f);
        GameObject gameModeNameText = Label(mainMenuPanel, "GameModeName").gameObject;
        GameObject leftButton = Child(mainMenuPanel, "LeftArrow", "Untagged", 0f, 0f);
        GameObject rightButton = Child(mainMenuPanel, "RightArrow", "Untagged", 0f, 0f);
        Child(mainMenuPanel, "Sound_button", "Untagged", 0f, 0f).AddComponent<Image>();
        Child(mainMenuPanel, "Shop_button", "Untagged", 0f, 0f).AddComponent<Animator>();
        Text coinsText = Label(mainMenuPanel, "Coins");
        Text bestScoreText = Label(mainMenuPanel, "BestScore");
        GameObject playingPanel = Child(ui, "PlayingPanel", "Untagged", 0f, 0f);
        // Only the main menu shows at the start; the playing and shop panels begin hidden.
        playingPanel.SetActive(false);
        Text scoreText = Label(playingPanel, "Score");
        scoreText.text = "0";
        Text coinsHelpText = Label(playingPanel, "CoinsHelp");
        coinsHelpText.gameObject.SetActive(false);
        Text bestForTodayText = Label(playingPanel, "BestForToday");
        GameObject shopPanel = Child(ui, "ShopPanel", "Untagged", 0f, 0f);
        shopPanel.SetActive(false);
        // i runs from -1 to 36, giving 38 items: -1 is mOriginal, 0 is mRandom, then m1 to m36.
        // Each item gets three state children, and ShowScreen reports the first active one.
        for (int i = -1; i <= 36; i++)
        {
            GameObject item = Child(shopPanel, i == -1 ? "mOriginal" : i == 0 ? "mRandom" : "m" + i, "ItemButton", 0f, 0f);
            item.AddComponent<Button>();
            Child(item, "NotPaid", "Untagged", 0f, 0f);
            Child(item, "Paid", "Untagged", 0f, 0f);
            Child(item, "Selected", "Untagged", 0f, 0f);
        }

        GameObject gameControllerObject = new GameObject("GameController");
        gameControllerObject.tag = "GameController";
        GameController gameController = gameControllerObject.AddComponent<GameController>();
        gameController.GameParts = new GameObject("GameParts");
        gameController.AllBlocks = new GameObject("AllBlocks");
        // Starts as a bare object named FirstBlock, with no components and no tag.
        gameController.newBlock = new GameObject("FirstBlock");
        gameController.ScoreText = scoreText;
        gameController.BestScoreText = bestScoreText;
        gameController.BestScoreForTodayText = bestForTodayText;
        gameController.CoinsText = coinsText;
        gameController.CoinsHelpText = coinsHelpText;
        gameController.SoundOn = new Sprite { name = "SoundOn" };
        gameController.SoundOff = new Sprite { name = "SoundOff" };
        // Components keep the order they are added in, which is also the order their Awake and
        // Start run within a frame; GetComponent<GameController> in each of them finds the one
        // above.
        gameControllerObject.AddComponent<GameHelpers>();
        Buttons buttons = gameControllerObject.AddComponent<Buttons>();
        buttons.leftChangeModeButton = leftButton;
        buttons.GameModeNameText = gameModeNameText;
        buttons.rightChangeModeButton = rightButton;
        gameControllerObject.AddComponent<PG_And_GC_controller>();
        // While disabled it neither updates nor starts, because Frame runs Start only for enabled
        // behaviours. Its GameController field therefore stays unset until it is enabled.
        gameControllerObject.AddComponent<TouchController>().enabled = false;
        gameControllerObject.AddComponent<AdAndTapdaq>();
    }

    static GameObject Child(GameObject parent, string name, string tag, float x, float y)
    {
        GameObject child = new GameObject(name);
        child.tag = tag;
        child.transform.position = new Vector3(x, y, 0f);
        // Setting parent adds the child to the parent's list, so the child inherits the parent's
        // inactive state and is copied along with it.
        child.transform.parent = parent.transform;
        return child;
    }

    static Text Label(GameObject parent, string name)
    {
        return Child(parent, name, "Untagged", 0f, 0f).AddComponent<Text>();
    }

    static GameObject Block(GameObject parent, string name)
    {
        GameObject block = Child(parent, name, "Block", 0f, 0f);
        block.AddComponent<MeshRenderer>();
        // Kinematic body, disabled collider and the Block tag; copies made from these prefabs keep
        // all three.
        block.AddComponent<Rigidbody>().isKinematic = true;
        block.AddComponent<BoxCollider>().enabled = false;
        block.AddComponent<BlockScript>();
        return block;
    }
}
