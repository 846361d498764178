// Stand-in for the game's servers' data: finds a file of stubs/server/ from the program's folder upward.
using System;
using System.IO;

static class ServerFiles
{
	public static string Find(string name)
	{
		for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
			if (File.Exists(Path.Combine(d.FullName, "stubs", "server", name))) return Path.Combine(d.FullName, "stubs", "server", name);
		return null;
	}
}
