// The start: loads the main menu, then reads commands, one a line, until input ends, turns them into
// touches and frames, and prints what the player would see after each.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
Scenes.Register();
SceneManager.LoadScene("MainMenu");
Engine.Run(2 * Engine.step);
Console.WriteLine(Scenes.Show());
for (string line; (line = Console.ReadLine()) != null;)
{
    var word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    try
    {
        switch (word[0])
        {
            case "click" when Scenes.Click(word[1]): break;
            case "move" when Scenes.Joystick() is EasyJoystick joystick: joystick.Move(new Vector2(float.Parse(word[1]), float.Parse(word[2]))); break;
            case "release" when Scenes.Joystick() is EasyJoystick joystick: joystick.Release(); break;
            case "hit": Scenes.Hit(int.Parse(word[1]), int.Parse(word[2])); break;
            case "wait": break;
            default: throw new FormatException();
        }
        Engine.Run(word[0] == "wait" ? float.Parse(word[1]) : 2 * Engine.step);
    }
    catch (Exception e) when (e is FormatException or IndexOutOfRangeException)
    {
        Console.WriteLine("unknown, or not showing: " + line);
        continue;
    }
    Console.WriteLine(Scenes.Show());
}
