// "MainSystem": the main scene, where every job runs. Maps are prefabs swapped in by the game's
// SceneManager; this builder creates the managers, canvases and HUD the scripts find or are wired to.
using UnityEngine;
using UnityEngine.UI;

public static partial class GameScenes
{
    static void BuildMainSystem()
    {
        PersistentManagers();
    }
}
