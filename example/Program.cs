// The host's part: builds the scene, runs its first frame, then turns each typed line into the
// UI event, Inspector change or physics message that Unity would send (see README.md).
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

bool quit = false;
Application.quitting += () => quit = true;
SceneManager.loadRequested += index => Console.WriteLine("load scene " + index);
MillScene scene = MillScene.Build();
PlayerLoop.Frame(0);
string line;
while (!quit && (line = Console.ReadLine()) != null) {
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    try {
        switch (words.Length == 0 ? "" : words[0]) {
            case "":
                break;
            case "wait":
                MillScene.Wait(float.Parse(words[1]));
                break;
            case "get":
                Console.WriteLine(scene.Describe(words[1]));
                break;
            case "set":
                scene.Set(words[1], words[2..]);
                break;
            case "collide":
                scene.Collide(words[1], (GameObject)scene.Get(words[2]));
                break;
            case "trigger":
                scene.Trigger(words[1], int.Parse(words[2]));
                break;
            default:
                scene.Call(words[0], words[1..]);
                break;
        }
    }
    catch (Exception e) {
        Console.WriteLine("error: " + (e is TargetInvocationException ? e.InnerException : e).Message);
    }
}
