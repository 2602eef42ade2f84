using UnityEngine;

public class Sounds : MonoBehaviour
{
    public static Sounds instance;

    public AudioClip[] Melodies;       // m1..m36
    public AudioClip[] Original;       // the six notes played on each block
    public AudioClip[] Original_other; // 0 enter, 1 start

    void Awake()
    {
        instance = this;
    }
}
