// The start: it does the engine's part. It loads the scene, runs a frame, then runs the commands
// typed on its input (see the README) until the input ends or the game quits.
using System;
using Example;
using UnityEngine;

bool quit = false;
Application.quitting += () => quit = true;
GameScene.Load();
StandIn.RunFrame(GameScene.Step);
Console.WriteLine(GameScene.Describe());
string command;
while (!quit && (command = Console.ReadLine()) != null)
{
    try
    {
        Console.WriteLine(GameScene.Run(command));
    }
    catch (Exception e)
    {
        // The engine logs what a script throws, and the game goes on.
        Console.WriteLine($"{e.GetType().Name}: {e.Message}");
    }
}
if (quit)
{
    Console.WriteLine("The game quit.");
}
