using UnityEngine;

public class GameModeParts : MonoBehaviour
{
    public static GameModeParts instance;

    // one per game mode: 0 Original, 1 Modern, 2 Merry Christmas
    public GameObject[] boards, cylinders, boardBlocks, blocks, particleSystems;
    public GameObject[] MerryChristmasBlocks;

    void Awake()
    {
        instance = this;
    }
}
