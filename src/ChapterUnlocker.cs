using UnityEngine;

public class ChapterUnlocker : MonoBehaviour
{
    // Assuming one chapter covers several scenes.
    [SerializeField] private int chapterNumber = 0;
    
    void Start()
    {
        if (chapterNumber != 0) {
            SaveState.UnlockChapter(chapterNumber);
        }
    }
}
