// The start: stands in for the Unity player. Boots the game, then runs each line of standard input
// as a host command until quit or the end of input, when PlayerPrefs are saved.
using System;
using UnityEngine;

GameHost host = new GameHost(Console.Out);
host.Boot();

string line;
while ((line = Console.ReadLine()) != null)
{
	if (!host.Execute(line)) return;
}
PlayerPrefs.Save();
