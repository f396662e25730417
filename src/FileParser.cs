/*
 * Text helpers that load a Resources TextAsset and split it into trimmed lines.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public static class FileParser
{
    public static List<string> SplitString(string text, char separator) {
        // Trimming the whole text first drops a trailing newline, so no empty last entry appears.
        // Trimming each piece removes the \r left by CRLF line endings. Empty text yields one
        // empty string.
        List<string> stringList = new List<string> (text.Trim().Split (separator));
        for (int i = 0; i < stringList.Count; i++) {
            stringList[i] = stringList[i].Trim();
        }
        return stringList;
    }

    public static List<string> ReadFileLines(string fileName) {
        // Recibe el nombre de un archivo en RESOURCES
        TextAsset dataFile = Resources.Load<TextAsset>(fileName);
        if (dataFile == null) {
            Debug.Log("file [" + fileName + "] not found.");
            // A missing asset logs a message and returns an empty list rather than null.
            return new List<string>();
        }

        // Lectura del archivos
        string fileWithAllLines = dataFile.text;

        // Filtrar en lineas
        List<string> stringList = SplitString (fileWithAllLines, '\n');
        return stringList;
    }
}
