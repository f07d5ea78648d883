using System;
using UnityEngine;

/// <summary>
/// The start: builds scene "menu", then plays one typed action a line until the input ends, when the
/// game quits.
/// </summary>
static class Program
{
    static void Main()
    {
        Host.Start();
        string line;
        while ((line = Console.ReadLine()) != null)
            Host.Do(line);
        Engine.Quit();
    }
}
