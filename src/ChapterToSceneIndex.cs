/*
 * Fixed lookup from chapter numbers 1 to 16 to a build scene index, returned as SceneIndexes.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChapterToSceneIndex
{
    static Dictionary<int, int> sceneFromChapterNumber = new Dictionary<int, int> {
        {1, 7},
        {2, 8},
        {3, 3},
        {4, 18},
        {5, 9},
        {6, 4},
        {7, 14},
        {8, 10},
        {9, 5},
        {10, 17},
        {11, 11},
        {12, 6},
        {13, 12},
        {14, 15},
        {15, 13},
        {16, 20},
    };

    /// <summary>
    /// A chapter that is not a key, such as 0, makes the dictionary indexer throw
    /// KeyNotFoundException.
    /// </summary>
    public static SceneIndexes GetScene(int chapter) {
        return (SceneIndexes)sceneFromChapterNumber[chapter];
    }
}
