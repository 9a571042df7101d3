/*
 * Opens the studio credits page in the system's default browser when LoadSite is called.
 */
using UnityEngine;

public class CreditsManager : MonoBehaviour
{
    public void LoadSite()
    {
        Application.OpenURL("http://gamestudio.example/12-labors");
    }
}
