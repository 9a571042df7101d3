// The labor scenes.
using UnityEngine;
using SceneName = GardenLevelManager.sceneName;

namespace Example
{
    public static partial class Game
    {
        static void Labor(int index, SceneName next)
        {
            Camera();
            GameObject canvas = Obj("Canvas");
            GameObject controller = Obj("GameController");
            controller.tag = "GameController";
            LevelManager(controller, canvas, next);
        }
    }
}
