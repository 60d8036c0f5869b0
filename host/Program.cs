// The start: registers the game's scenes, loads scene 0 and runs the player loop on the commands typed on standard input.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main(string[] args)
    {
        Scenes.Register();
        SceneManager.LoadScene(0);
        PlayerLoop.Frame();
        string line;
        while (!PlayerLoop.QuitRequested && (line = Console.ReadLine()) != null)
            Commands.Run(line, Console.Out);
        if (!PlayerLoop.QuitRequested) PlayerLoop.Quit();
        return 0;
    }
}
