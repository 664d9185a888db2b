// The start: does the host's part of Unity's first scene (loading_scene) and no more. It builds the
// loading screen's object with the children its public fields name, runs frames through the engine
// stand-in until the screen asks for the next scene, and prints what the screen shows.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        string dataPath = args.Length > 0 ? args[0] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "game-example");
        Directory.CreateDirectory(dataPath);
        EngineHost.Reset(dataPath);
        Application.LoadLevel("loading_scene");

        // The loading scene's objects, as the scene holds them: the script's object is built inactive
        // so that its fields are set before Awake runs, as a scene's serialized fields are.
        GameObject screen = new GameObject("loading");
        screen.SetActive(false);
        loading_ixnerix loading = screen.AddComponent<loading_ixnerix>();
        loading.txt_loading = Child(screen, "txt_loading");
        loading.txt_loading.AddComponent<tk2dTextMesh>();
        loading.rotating_circle = Child(screen, "rotating_circle");
        loading.objTip = Enumerable.Range(1, 3).Select(i => Child(screen, "tip_" + i)).ToArray();
        foreach (GameObject tip in loading.objTip)
            tip.SetActive(false);
        screen.SetActive(true);

        Console.WriteLine("credits " + X.i.credits + ", level " + X.i.Level);
        Console.WriteLine("loading text: " + loading.txt_loading.GetComponent<tk2dTextMesh>().text);
        Console.WriteLine("tip on: " + loading.objTip.First(t => t.activeSelf).name);

        for (int frame = 0; frame < 200 && Application.loadedLevelName == "loading_scene"; frame++)
        {
            float angle = loading.rotating_circle.transform.localEulerAngles.z;
            EngineHost.Step(1f / 60f);
            if (Application.loadedLevelName != "loading_scene")
                Console.WriteLine("circle at " + angle + " degrees when the next scene was asked for");
        }
        Console.WriteLine("next scene: " + Application.loadedLevelName);
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }
}
