using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ContinueBehavior : MonoBehaviour
{

    // if a save file exists enable the button, otherwise disable it
	void Start ()
    {
	    // The button hides itself when no save exists, so LoadGame is only reachable after a save
	    // has been written.
	    if (!File.Exists(Application.persistentDataPath + "/gamesave.save"))
        {
            gameObject.SetActive(false);
        }
    }

    // Call this when the continue button gets clicked
    // this button will get disabled unless a save file exists
    public void LoadGame()
    {
        // if a save file exists
        if (File.Exists(Application.persistentDataPath + "/gamesave.save"))
        {
            // read the save file and parse the gamestate
            SaveBehavior save = JsonUtility.FromJson<SaveBehavior>(File.ReadAllText(Application.persistentDataPath + "/gamesave.save"));
            // A save file that parses to nothing is ignored, and the scene stays where it is.
            if (save == null)
            {
                return;
            }

            // set the scene index to last save point
            var nextScene = save.activeScene;

            StartCoroutine(LoadNewGame(nextScene));
        }
    }

    /// <summary>
    /// Loads in the background and holds activation until loading is done, then lets Unity switch
    /// scenes.
    /// </summary>
    IEnumerator LoadNewGame(int scene)
    {
        AsyncOperation _load = SceneManager.LoadSceneAsync(scene);

        _load.allowSceneActivation = false;

        // With activation held, Unity stops progress at 0.9, so waiting for 1.0 would never
        // finish.
        while(_load.progress < 0.9f)
        {
            yield return null;
        }

        _load.allowSceneActivation = true;
    }
}
