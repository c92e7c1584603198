// The player's entry point: stands in for the Unity editor's play mode. It loads the MainMenu scene,
// then runs one command a line from standard input until the input ends or the game quits.
using System;
using UnityEngine;

var player = new Player();
string line;
while (!Engine.Quitting && (line = Console.ReadLine()) != null)
    player.Do(line);
