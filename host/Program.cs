using System;

/// <summary>
/// The start: dotnet run --project host [save-folder]. Loads "Main" with its save under
/// save-folder (default ./save), then reads commands from standard input until it ends:
/// "tap Class.Method [args]", "type TEXT", "wait SECONDS", "show" (see Commands).
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		Print (Commands.Launch (args.Length > 0 ? args [0] : "save"));
		string line;
		while ((line = Console.ReadLine ()) != null) {
			// Piped commands are echoed, so the output reads as a session.
			if (Console.IsInputRedirected && line.Trim ().Length > 0) {
				Console.WriteLine ("> " + line.Trim ());
			}
			Print (Commands.Execute (line));
		}
	}

	static void Print(string output)
	{
		if (output.Length > 0) {
			Console.WriteLine (output);
		}
	}
}
