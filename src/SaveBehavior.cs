using UnityEngine;

// this stores all the data we need for save
[System.Serializable]
public class SaveBehavior
{
    /// <summary>
    /// This is the build index passed to LoadSceneAsync when the player continues.
    /// </summary>
    public int activeScene;
}
