// The start: does the engine's part for the boot scene (the object holding Scene_Logo), then runs frames
// until the game has loaded its title scene. What the game does is printed by its own log lines.
using UnityEngine;
using UnityEngine.SceneManagement;

EngineHost.Reset("LogoScene");
Debug.Log("[Example] save files: " + Application.persistentDataPath);
new GameObject().AddComponent<Scene_Logo>();
bool title = EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == INI._sTitleScene, 300);
Debug.Log("[Example] " + (title ? "TitleScene loaded after " + Time.time.ToString("0.00") + " s" : "TitleScene was not reached"));
return title && EngineHost.Exceptions.Count == 0 ? 0 : 1;
