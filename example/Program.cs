using System;

// The start: reads one command a line and prints what the screen shows after it.
var game = new Game();
Console.Write(game.Screen());
string line;
while ((line = Console.ReadLine()) != null)
{
    try
    {
        Console.Write(game.Run(line));
    }
    catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
    {
        Console.WriteLine($"cannot read '{line}': {Game.Commands}");
    }
}
