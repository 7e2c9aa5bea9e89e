using System.Collections;
using UnityEngine;

/// <summary>
/// This class sends the player's score to the score server.
/// </summary>
public class DatabaseCommunication
{
    /// <summary>
    /// The address that takes the score, a setting.
    /// </summary>
    public static string serverUrl = "http://localhost:8080/score";

    /// <summary>
    /// Posts the score, waits for the answer, and logs success or the error.
    /// </summary>
    public IEnumerator SendScoreToServer(int score)
    {
        WWWForm form = new WWWForm();
        form.AddField("score", score);
        WWW www = new WWW(serverUrl, form);
        while (!www.isDone)
        {
            yield return null;
        }
        if (www.error == null)
        {
            Debug.Log("Score sent: " + score);
        }
        else
        {
            Debug.LogError("Sending the score failed: " + www.error);
        }
    }
}
