using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


// attached to the base of the pause menu, used for both the pause menu and the main menu
// both use this code, the main menu just uses the MainMenuBehavior pause menu instead
// because it behaves slightly differently
public class PauseMenuBehavior : MonoBehaviour{
    // reference to the panel that contains the elements used for the pause menu
    public GameObject _panel;
    // the text associated with the volume button
    public Text _volume;
    // the text associated with the fullscreen button
    public Text _fullscreen;
    // the text associated with the font button
    public Text _font;
    // stores a bool flag to determine if the game is paused
    bool isPaused;
    // store bool value to flag whether or not the volume is muted
    bool isMuted;
    // bool value to flag whether or not we are in fullscreen
    bool isFullscreen;
    // sets the flag when we change the typing
    [HideInInspector]
    public bool isNormalFont;
    // basically sets the player prefs and clears any save memory the first time
    // the game gets loaded
    bool firstLoad = true;

    // awake. Unity requires a lot of initialization for a ton of systems
    // and most are self evident
    void Awake()
    {
        // vSync has to be off, or Unity ignores targetFrameRate.
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 60;

        // The key is kept once it is set, so the wipe below runs only on the very first launch.
        if (PlayerPrefs.HasKey("firstLoad"))
        {
            firstLoad = false;
        }

        if (firstLoad)
        {
            // This clears every stored preference, and then the marker is written so it never runs
            // again.
            PlayerPrefs.DeleteAll();
            PlayerPrefs.SetInt("firstLoad", 1);
        }
        // if no key has been set for the volume
        if (!PlayerPrefs.HasKey("isMuted"))
        {
            // set volume on reaches an audio listener, where there is only
            // one in the system, even if you add an ambient source
            // set playerprefs and turn off the value
            PlayerPrefs.SetInt("isMuted", 0);
            // Nothing sets the label on this branch; it keeps whatever the scene had.
            AudioListener.volume = 1;
            isMuted = false;
        }
        else if (PlayerPrefs.GetInt("isMuted") == 0)
        {
            // if the player prefs show unmuted, turn the volume on
            isMuted = false;
            // 1 is full listener volume and 0 mutes everything, ambience included.
            AudioListener.volume = 1;
            // if that text is attached, set it on
            if (_volume != null)
            {
                _volume.text = "Volume: On";
            }

        }
        else
        {
            // set volume to 0, mute
            isMuted = true;
            AudioListener.volume = 0;
            // if we are dealing with the volume
            if (_volume != null)
            {
                // set the option for volume off
                _volume.text = "Volume: Off";
            }
        }

        // if no key has been defined for fullscreen
        if (!PlayerPrefs.HasKey("isFullscreen"))
        {
            // create a new value in player prefs and set it to 0, which
            // we're going to flag as off
            PlayerPrefs.SetInt("isFullscreen", 0);
            // The resolution is left alone the first time, and the window keeps the player's own
            // launch setting.
            isFullscreen = false;
        }
        else if (PlayerPrefs.GetInt("isFullscreen") == 0)
        {
            // if the player prefs are off, stay windowed
            isFullscreen = false;
            // set the resolution
            Screen.SetResolution(1024, 768, false);
            // if that text is attached, set it to windowed
            if (_fullscreen != null)
            {
                // All the labels here must match the text the toggle methods write, or the button
                // shows the wrong state.
                _fullscreen.text = "Mode: Windowed";
            }

        }
        else
        {
            // if the player prefs show the value to be 1, then set them to true
            isFullscreen = true;
            // set it on
            Screen.SetResolution(1024, 768, true);
            // if that text is attached, set it on
            if (_fullscreen != null)
            {
                _fullscreen.text = "Mode: Fullscreen";
            }
        }

        // set the player prefs to test the value of the font typing
        if (!PlayerPrefs.HasKey("font"))
        {
            // create a new key and set it to 0, which we're going to flag as
            // the stylized font rather than the standard font
            PlayerPrefs.SetInt("font", 0);
            // Only the flag is set here; other font scripts read isNormalFont to pick a typeface.
            isNormalFont = false;
        }
        else if (PlayerPrefs.GetInt("font") == 0)
        {
            // set the value to the stylized font
            isNormalFont = false;
            // if the options button is attached, set the option to
            // the new font
            if (_font != null)
            {
                _font.text = "Font: Stylized";
            }

        }
        else
        {
            // set the value to the standard font
            isNormalFont = true;
            // if the option is attached, set the value
            if (_font != null)
            {
                _font.text = "Font: Standard";
            }
        }

        // refresh player prefs by pushing in edits if there were any
        PlayerPrefs.Save();
    }
	
    // if a player hits the esc key it will launch the pause menu, but
    // only if a player isn't in the main menu scene
	void Update ()
    {
        // Build index 0 is the main menu, so Escape does nothing there.
        if(SceneManager.GetActiveScene().buildIndex != 0)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (!isPaused)
                {
                    isPaused = true;
                    // Only the panel is shown, and Time.timeScale is left as it is.
                    _panel.SetActive(true);
                }
                else
                {
                    isPaused = false;
                    // Escape toggles the menu, so it matches ResumeGame when the menu is open.
                    _panel.SetActive(false);
                }
            }
        }
    }

    // hooked to the base pause menu to hide the pause menu
    public void ResumeGame()
    {
        _panel.SetActive(false);
        // This keeps the Escape toggle in step with the panel after a click to close it.
        isPaused = false;
    }

    // hooked to the options panel to switch volume from on to off
    public void ToggleSound()
    {
        // if sound is muted...
        if (isMuted)
        {
            // set the value to on
            AudioListener.volume = 1;
            // The flag, the label and the stored pref change together, so the next Awake restores
            // the same state.
            isMuted = false;

            // update the option text
            if (_volume != null)
            {
                _volume.text = "Volume: On";
            }

            // set the flag so that we can save these settings when
            // software restarts
            PlayerPrefs.SetInt("isMuted", 0);
        }
        // if sound isn't muted
        else
        {
            // set the value to 0 and mute it
            AudioListener.volume = 0;
            // Storing 1 means muted; Awake treats any value other than 0 as muted.
            isMuted = true;
            // update the option text
            if (_volume != null)
            {
                _volume.text = "Volume: Off";
            }
            // set the flag so that we can save these settings when
            // software restarts
            PlayerPrefs.SetInt("isMuted", 1);
        }

        // save these edits to the playerPrefs
        PlayerPrefs.Save();
    }

    // hooked to options again, but toggles fullscreen mode
    public void ToggleFullscreen()
    {
        // if fullscreen mode is on
        if (isFullscreen)
        {
            // windowed mode, but keep the screen resolution at an aspect
            Screen.SetResolution(1024, 768, false);
            // Any resolution change is forced to 1024x768 in both modes.
            isFullscreen = false;
            // if the text exists in the interface, set the text to windowed
            if (_fullscreen != null)
            {
                _fullscreen.text = "Mode: Windowed";
            }

            // set these to save later
            PlayerPrefs.SetInt("isFullscreen", 0);
        }
        // if fullscreen is off
        else
        {
            // launch fullscreen, so set the value to true
            Screen.SetResolution(1024, 768, true);
            isFullscreen = true;
            // if the text exists in the interface, set the text to fullscreen
            if (_fullscreen != null)
            {
                _fullscreen.text = "Mode: Fullscreen";
            }

            // set this flag so it is saved later
            PlayerPrefs.SetInt("isFullscreen", 1);
        }

        // refresh playerprefs by pushing the changes to disk
        PlayerPrefs.Save();
    }


    // hooked to the options button, this allows a player to toggle fonts
    public void ToggleFontChoice()
    {
        // if the font checks positive for the standard font
        if (isNormalFont)
        {
            // switch it to the stylized font
            isNormalFont = false;
            // The label is optional, so the toggle still works without it.
            if (_font != null)
            {
                _font.text = "Font: Stylized";
            }
            // save this setting back to the disk
            PlayerPrefs.SetInt("font", 0);
        }
        // if the check for the standard font returns as false
        else
        {
            // switch it back to the standard font
            isNormalFont = true;
            if (_font != null)
            {
                _font.text = "Font: Standard";
            }

            // save this setting back to disk
            PlayerPrefs.SetInt("font", 1);
        }

        // refresh playerprefs by pushing any changes there were to disk
        PlayerPrefs.Save();
    }

    // hooked to the main menu, alongside visible through the pause menu, this allows
    // a player to actually quit the game
    public void QuitGame()
    {
        // This has no effect in the editor and on some platforms.
        Application.Quit();
    }



}
