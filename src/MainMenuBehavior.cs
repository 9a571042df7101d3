using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// this is the behavior idential to the pause menu, only this one switches
// between the continue/credits panels from the main menu panel
public class MainMenuBehavior : PauseMenuBehavior {
    // main menu container
    public GameObject _panel_menu;
    // cw container
    public GameObject _panel_cw;
    // switch to the credits panel
    public void showPanel()
    {
        // Only one panel is shown at a time, so the old one is hidden first.
        _panel_menu.SetActive(false);
        _panel_cw.SetActive(true);
    }
    // switch back to the main panel
    public void showMain()
    {
        // This undoes showPanel.
        _panel_cw.SetActive(false);
        _panel_menu.SetActive(true);
    }
}
