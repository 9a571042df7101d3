/*
 * Exits the application through Application.Quit whenever QuitGame is called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class QuitBehavior : MonoBehaviour
{
    // quit the game
    public void QuitGame()
    {
        Application.Quit();
    }
}
