using System;

/// <summary>
/// Starts the game in the console: each line typed presses a button of the screen shown.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Scene scene = new Scene();
        Console.WriteLine(scene.Show());
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Console.WriteLine(scene.Run(line) ?? scene.Show());
        }
        scene.Quit();
    }
}
