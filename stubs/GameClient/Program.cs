// Stand-in for the game client's data plug-in: dotnet run --project stubs/GameClient -- <state file>
using GameClient;

if (args.Length != 1)
{
    Console.Error.WriteLine("Usage: dotnet run --project stubs/GameClient -- <state file>");
    return 1;
}

await GameClientStandIn.Run(Path.GetFullPath(args[0]), CancellationToken.None);
return 0;
