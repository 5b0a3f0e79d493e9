using System;

/// <summary>
/// Plays the game from typed commands, one a line, printing the HUD after each.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        var host = new Host();
        Console.WriteLine(Host.Hud());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            try
            {
                Console.WriteLine(host.Run(line));
            }
            catch (FormatException)
            {
                Console.WriteLine("Not a number in: " + line);
            }
        }
    }
}
