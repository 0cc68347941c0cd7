/*
 * Keeps a single best score in a text file under Application.persistentDataPath. SaveHighScore
 * reads the stored value through LoadHighScore and writes only a higher one. LoadHighScore returns
 * 0 when the file is missing, cannot be read, or does not hold an integer.
 */
using System;
using System.IO;
using UnityEngine;

public class SaveLoad : MonoBehaviour
{
    const string SCORE_FILENAME = "score.dat";

	public static void SaveHighScore (int highScore)
    {
        // The stored score is compared first, so a lower or equal score never replaces it. For
        // example, saving 300 over a stored 500 writes nothing.
        int currentHighScore = SaveLoad.LoadHighScore();
        if (highScore > currentHighScore)
        {
            // File.CreateText overwrites any existing file, so the file only ever holds the latest
            // best score.
            StreamWriter file = File.CreateText(Application.persistentDataPath + "/" + SCORE_FILENAME);
            file.Write(highScore.ToString());
            file.Close();
        }

    }

    public static int LoadHighScore()
    {
        string valueString = string.Empty;
        if (File.Exists(Application.persistentDataPath + "/" + SCORE_FILENAME))
        {
            try
            {
                StreamReader file = File.OpenText(Application.persistentDataPath + "/" + SCORE_FILENAME);
                valueString = file.ReadToEnd();
                file.Close();
                int returnValue = 0;
                // TryParse sets returnValue to 0 when the text is not an integer, so damaged
                // content reads as 0.
                int.TryParse(valueString, out returnValue);
                return returnValue;
            }
            catch (Exception ex)
            {
                Debug.Log(ex.Message);
                return 0;
            }
        }

        return 0;
    }
}
