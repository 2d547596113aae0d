using System;

/// <summary>
/// Reads input lines from standard input until it ends or the game quits.
/// </summary>
public static class Program
{
	public static void Main()
	{
		GameHost host = new GameHost(Console.Out);
		host.Start();
		string line;
		while (!host.Quit && (line = Console.ReadLine()) != null)
		{
			host.Run(line);
		}
	}
}
