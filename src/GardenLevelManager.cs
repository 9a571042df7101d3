using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// This holds all the logic that transitions between scenes
public class GardenLevelManager : MonoBehaviour
{
    // this is the dictionary of all scenes
    Dictionary<sceneName, int> scenes = new Dictionary<sceneName, int>();
    // drop down menu of all the possible scenes
    public enum sceneName { _12labors_menu, _01_lion, _02_hydra, _03_hind, _04_boar, _05_river, _06_bird, _07_bull,
        /// <summary>
        /// The enum member names must match the scene names exactly, because Awake compares them by
        /// ToString().
        /// </summary>
        _08_mare, _09_queen, _10_sun, _11_sky, _12_hound, _midway, _entrance, _letter01, _letter02, _letter03, _letter04,
        _letter05, _letter06, _letterFinal}
    // assign a scene name in Unity using this enum
    public sceneName SceneName;
    // ambience manager prefab
    public GameObject ambienceManager;
    // progression
    SceneProgressionManager _progression;
    // stores the index of active level
    int thisSceneIndex;
    // stores the index of the next level that will load
    int nextSceneIndex;
    // ambience manager
    AmbienceManagerBehavior _amb;
    // these are for the bleed effect when leaving a level
    public Image screenFade;
    /// <summary>
    /// Seconds for a full fade: alpha moves by deltaTime / fadeSpeed each frame, so 0.8 takes about
    /// 0.8 s.
    /// </summary>
    public float fadeSpeed = .8f;
    // create a save object and save it while some values saved to disk
    SaveBehavior CreateSaveGameObject()
    {
        // create a new object
        SaveBehavior save = new SaveBehavior();
        // assign the value of the current build index
        save.activeScene = SceneManager.GetActiveScene().buildIndex;
        // refresh what has been written to player prefs
        PlayerPrefs.Save();
        // return the object with the stored state
        return save;
    }

    // Use this for initialization
    void Start()
    {
    }

    // setup
    void Awake()
    {
        // find the ambience manager
        // if there are none in the hierarchy, spawn one
        GameObject amb = GameObject.FindGameObjectWithTag("_amb");
        // A manager carried over from an earlier scene is reused, and a new one is spawned only
        // when none is found.
        if (amb == null && ambienceManager != null)
        {
            // If none is found and no prefab is assigned, amb stays null and the GetComponent
            // below throws.
            amb = Instantiate(ambienceManager);
        }
        // get reference to ambience manager
        _amb = amb.GetComponent<AmbienceManagerBehavior>();
        // get reference to scene progression manager
        _progression = GetComponent<SceneProgressionManager>();

        // send all scenes to dictionary, with their build index
        scenes.Add(sceneName._12labors_menu, 0);
        // These values must match the Build Settings order, since they are passed straight to
        // LoadScene.
        scenes.Add(sceneName._01_lion, 1);
        scenes.Add(sceneName._02_hydra, 2);
        scenes.Add(sceneName._03_hind, 3);
        scenes.Add(sceneName._04_boar, 4);
        scenes.Add(sceneName._05_river, 5);
        scenes.Add(sceneName._06_bird, 6);
        scenes.Add(sceneName._07_bull, 7);
        scenes.Add(sceneName._08_mare, 8);
        scenes.Add(sceneName._09_queen, 9);
        scenes.Add(sceneName._10_sun, 10);
        scenes.Add(sceneName._11_sky, 11);
        scenes.Add(sceneName._12_hound, 12);
        scenes.Add(sceneName._midway, 13);
        scenes.Add(sceneName._entrance, 14);
        scenes.Add(sceneName._letter01, 15);
        scenes.Add(sceneName._letter02, 16);
        scenes.Add(sceneName._letter03, 17);
        scenes.Add(sceneName._letter04, 18);
        scenes.Add(sceneName._letter05, 19);
        scenes.Add(sceneName._letter06, 20);
        scenes.Add(sceneName._letterFinal, 21);

        // get the current level throughout the garden system
        Scene activeLevel = SceneManager.GetActiveScene();

        // iterate over every entry in the dictionary
        foreach (KeyValuePair<sceneName, int> entry in scenes)
        {   
            // test all scene names again the active level
            if (entry.Key.ToString() == activeLevel.name)
            {
                // A scene whose name matches no enum member leaves this at 0, which picks the menu
                // ambience.
                thisSceneIndex = entry.Value;
            }
        }

        // iterate over all items in the dictionary
        foreach (KeyValuePair<sceneName, int> entry in scenes)
        {
            // test the entries against the scene assigned in the inspector
            if (entry.Key == SceneName)
            {
                // set that value to the new level
                nextSceneIndex = entry.Value;
            }
        }

        // start the ambience
        SetAmbience();

       // save the gamestate if we are not in menu
        if (SceneManager.GetActiveScene().buildIndex != 0)
        {
            // Every scene except build index 0 autosaves the moment it loads.
            SaveGame();
        }
    }

    // public method that gets hooked to some button that the player must press to start
    // the level change
    public void StartLevelLoad()
    {
        // if we are not in the main menu, hide the continue button
        if(_progression != null)
        {
            // Throws if the progression manager exists but continueButton is unassigned.
            _progression.continueButton.SetActive(false);
        }
        
        // start the levelload
        StartCoroutine(LoadNextLevel());
    }

    /// <summary>
    /// Maps a scene index to an ambience track; the order matters because of the &gt;= 16 range
    /// check, and index 15 is handled on its own.
    /// </summary>
    void SetAmbience()
    {
        // test levels, and if they need to api the ambience manager to startup the correct
        // ambience
        // main menu
        if (thisSceneIndex == 0)
        {
            // The menu and the later letter scenes share track 7.
            _amb.SetAmbience(7);
        }
        else if (thisSceneIndex == 1 || thisSceneIndex == 2)
        {
            _amb.SetAmbience(1);
        }
        else if(thisSceneIndex == 14)
        {
            _amb.SetAmbience(1);
        }
        else if (thisSceneIndex == 3 || thisSceneIndex == 4)
        {
            _amb.SetAmbience(2);
        }
        else if (thisSceneIndex == 5 || thisSceneIndex == 6)
        {
            _amb.SetAmbience(3);
        }
        else if (thisSceneIndex == 13)
        {
            _amb.SetAmbience(3);
        }
        else if (thisSceneIndex == 7 || thisSceneIndex == 8)
        {
            _amb.SetAmbience(4);
        }
        else if (thisSceneIndex == 9 || thisSceneIndex == 10)
        {
            _amb.SetAmbience(5);
        }
        else if (thisSceneIndex == 11 || thisSceneIndex == 12)
        {
            _amb.SetAmbience(6);
        }
        else if(thisSceneIndex >= 16)
        {
            _amb.SetAmbience(7);
        }
        else if(thisSceneIndex == 15)
        {
            _amb.SetAmbience(8);
        }
    }

    /// <summary>
    /// The screen goes fully black before the scene is swapped, so the cut is never visible.
    /// </summary>
    IEnumerator LoadNextLevel()
    {
        // fade out
        yield return Fade(FadeDirection.In);

        //send the colors again
        SetAmbience();

        //once we have finished, load the new level
        SceneManager.LoadScene(nextSceneIndex, LoadSceneMode.Single);

    }

    void OnEnable()
    {
        // Each time the object is enabled, which includes scene start, it fades in from black.
        StartCoroutine(Fade(FadeDirection.Out));

    }

    public enum FadeDirection {In, Out};

    IEnumerator Fade(FadeDirection direction)
    {
        // start opaque when fading out, transparent when fading in
        float alpha = direction == FadeDirection.Out ? 1 : 0;
        // The loops step past the end value by one frame's step, then end on the next check.
        float fadeEndValue = direction == FadeDirection.Out ? 0 : 1;


        if (direction == FadeDirection.Out)
        {
            // track alpha to fade
            while (alpha >= fadeEndValue)
            {
                // set the color and vary the alpha
                SetColorImage(ref alpha, direction);
                // Waits a frame so the alpha changes over time instead of all at once.
                yield return null;
            }

            // disable screenFader gameObject when we are done
            screenFade.enabled = false;
        }
        else
        {
            // enable screenFader gameObject before fading
            screenFade.enabled = true;
            // Fading to black leaves the image enabled, so it still covers the screen when the new
            // scene loads.
            while (alpha <= fadeEndValue)
            {
                SetColorImage(ref alpha, direction);
                yield return null;
            }
        }
        
    }

    // will set the screenFader alpha color
    void SetColorImage(ref float alpha, FadeDirection direction)
    {
        // Without a fade image, alpha never changes and the calling loop never ends.
        if (screenFade != null)
        {
            screenFade.color = new Color(screenFade.color.r, screenFade.color.g, screenFade.color.b, alpha);
            // The sign follows the direction, so Out lowers alpha toward 0 and In raises it toward
            // 1.
            alpha += Time.deltaTime * (1.0f / fadeSpeed) * (direction == FadeDirection.Out ? -1 : 1);
        }
    }

    // this stores the current build index in an object...
    // which will be saved
    public void SaveGame()
    {
        //create a new gamestate
        SaveBehavior save = CreateSaveGameObject();

        //write the gamestate to a file with the extension .save
        File.WriteAllText(Application.persistentDataPath + "/gamesave.save", JsonUtility.ToJson(save));
    }

}
