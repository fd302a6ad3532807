// The game server stand-in as a program: Server <port> [configDir]. Serves every *.json of configDir as
// the game's configs (named by file name), listens on 127.0.0.1:<port> and runs until killed.
using System;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace SultanServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int port;
			if (args.Length < 1 || args.Length > 2 || !int.TryParse(args[0], out port))
			{
				Console.Error.WriteLine("usage: Server <port> [configDir]");
				return 2;
			}
			using (GameServer server = new GameServer(port))
			{
				if (args.Length == 2)
				{
					foreach (string file in Directory.GetFiles(args[1], "*.json"))
					{
						string text = File.ReadAllText(file);
						try
						{
							JsonNode.Parse(text);
						}
						catch (JsonException e)
						{
							Console.Error.WriteLine(file + ": " + e.Message);
							return 1;
						}
						server.Configs[Path.GetFileNameWithoutExtension(file)] = text;
					}
				}
				server.Start();
				Console.WriteLine("Game server stand-in listening on " + server.Url + " with " + server.Configs.Count + " configs");
				Thread.Sleep(Timeout.Infinite);
			}
			return 0;
		}
	}
}
