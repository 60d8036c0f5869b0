/*
 * Loads a text resource and splits it into lines for other code to read.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class H_LoadText : MonoBehaviour {

    public static string[] LoadTextToArray(string Filename, bool replaceNewLines = false) {
        string[] simpleDelimiters = new string[] { "\n", "\n\r", "\r", "\r\n" };
        
        TextAsset textAsset = Resources.Load(Filename) as TextAsset;

        if (textAsset == null) {
            Debug.LogError("no such file: " + Filename);
            return new string[0];
        }

        // Splits on '\n' and trims '\r' from each line, so both line-ending styles give the same
        // lines; an empty file yields one empty string.
        string[] lines = textAsset.text.Split(new char[] {'\n'});

        for (int i = 0; i < lines.Length; i++) {
            lines[i] = lines[i].Trim(new char[] {'\r'});
            if (replaceNewLines) {
                lines[i] = lines[i].Replace('#', '\n');
            }
        }

        return lines;
    }
}
