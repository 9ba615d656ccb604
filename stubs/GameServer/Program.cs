// Stand-in for the game's own server, run on loopback:
//   dotnet run --project stubs/GameServer -- --urls http://127.0.0.1:5080
// Tests start it in-process with GameServer.Server.Start.
GameServer.Server server = GameServer.Server.Start(args);
System.Console.WriteLine("Game server stand-in listening on " + server.Url);
server.WaitForShutdown();
