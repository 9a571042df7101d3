using UnityEngine;

// literally just switches the panel from the menu panel to the
// options panel, lol
public class OptionsButtonBehavior : MonoBehaviour {
    // reference existing menu panel
    public GameObject _panel_menu;
    // reference the options panel
    public GameObject _panel_options;
    // test if the panel is visible or not
    bool optionsVisible;

    // switch between options/menu panels
    public void DisplayOptions()
    {
        // The flag starts false, so the first call always opens the options panel.
        if (!optionsVisible)
        {
            _panel_menu.SetActive(false);
            _panel_options.SetActive(true);
            // The flag only stays right if the panels are switched through this method alone.
            optionsVisible = true;
        }
        else
        {
            _panel_options.SetActive(false);
            _panel_menu.SetActive(true);
            optionsVisible = false;
        }
    }

}
