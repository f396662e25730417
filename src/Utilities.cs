using System.Collections.Generic;
using UnityEngine; 

public static class Utilities
{
    /// <summary>
    /// Converts a value to a new linear range.
    /// </summary>
    public static float Remap(float value, float start1, float stop1, float start2, float stop2)
    {
        return start2 + (stop2 - start2) * ((value - start1) / (stop1 - start1));
    }

    /// <summary>
    /// Shuffles a list.
    /// </summary>
    public static List<T> Shuffle<T>(List<T> list)
    {
        List<T> originalList = new List<T>(list);
        List<T> newList = new List<T>();

        while (originalList.Count > 0)
        {
            var randomElementIndex = Random.Range(0, originalList.Count);
            newList.Add(originalList[randomElementIndex]);
            originalList.RemoveAt(randomElementIndex);
        }

        return newList;
    }

    /// <summary>
    /// Prints the content of a list.
    /// </summary>
    public static void PrintList<T>(List<T> list)
    {
        string listContent = "";

        foreach (var element in list) listContent += element.ToString() + ", ";

        if (listContent.Length >= 2) listContent = listContent.Remove(listContent.Length - 2);

        Debug.Log("List elements: {" + listContent + "}");
    }

    /// <summary>
    /// Takes a list as parameter and truncates that list to the given size.
    /// </summary>
    public static List<T> TruncateSize<T>(List<T> list, int newSize)
    {
        var newList = new List<T>(list);

        if (newList.Count > newSize) newList.RemoveRange(newSize, newList.Count - newSize);

        return newList;
    }

    public static string GetCurrentDateAndTime()
    {
        return System.DateTime.Now.ToString("G", new System.Globalization.CultureInfo("es-ES")); //Returns something like: 23/10/2023 16:37:32
    }
}
