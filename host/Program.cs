/*
 * Sets Unity's data and save folders, creates the save folder, seeds Unity's random generator,
 * registers and loads the "Start" scene, then lets Engine.RunUntil drive frames while checking for
 * an interactable StartGame button. It returns 0 and prints whether StartGame, Continue and Exit
 * are interactable, or returns 1 when the wait fails or GameManager is not in StartMenu mode.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

// The start: does Unity's part for the first scene, then runs the frame loop until the start menu is ready.
public static class Program
{
    public static int Main(string[] args)
    {
        Application.dataPath = Path.Combine(AppContext.BaseDirectory, "Assets");
        Application.persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "WuxiaCardRPG");
        // SaveLoadManager writes slot files under this folder.
        Directory.CreateDirectory(Application.persistentDataPath);
        // Seeding from the tick count gives each run a different random sequence.
        UnityEngine.Random.InitState(Environment.TickCount);

        Engine.RegisterScene("Start", 0, SceneBuilder.BuildStartScene);
        SceneManager.LoadScene("Start");

        UnityEngine.UI.Button startGame = null;
        bool ready = Engine.RunUntil(() =>
        {
            // The button is looked up again on each check because it may not exist until the scene
            // has been built.
            startGame = GameObject.Find("Canvas/StartGame")?.GetComponent<UnityEngine.UI.Button>();
            return startGame != null && startGame.interactable;
        });
        // An interactable button alone is not enough; GameManager must also report StartMenu mode.
        if (!ready || GameManager.Instance.GameMode != GameMode.StartMenu)
        {
            Console.WriteLine("The start menu did not become ready.");
            return 1;
        }
        var menu = GameObject.Find("Canvas").transform;
        Console.WriteLine($"Start menu ready: StartGame {Interactable(menu, "StartGame")}, Continue {Interactable(menu, "Continue")}, Exit {Interactable(menu, "Exit")}");
        return 0;
    }

    static bool Interactable(Transform menu, string name) => menu.Find(name).GetComponent<UnityEngine.UI.Button>().interactable;
}
