// The host: loads build index 0 and turns typed commands into the player's mouse and keys.
using System;
using System.IO;
using Example;

string folder = args.Length > 0 ? args[0] : Directory.GetCurrentDirectory();
Directory.CreateDirectory(folder);
Game.Start(folder);
string line;
while (!UnityEngine.Host.QuitRequested && (line = Console.ReadLine()) != null && Commands.Execute(line)) { }
