// Reads the config tables from their readable JSON form and writes them as the protobuf config.pbb the game loads.
// Usage: dotnet run --project tools/ConfigBuilder [config.json [config.pbb]]
using System;
using System.IO;
using Newtonsoft.Json;
using gamedef;

static class ConfigBuilder
{
    static int Main(string[] args)
    {
        string root = FindRoot();
        string input = args.Length > 0 ? args[0] : Path.Combine(root, "src", "Assets", "Data", "config.json");
        string output = args.Length > 1 ? args[1] : Path.Combine(root, "src", "Assets", "StreamingAssets", "config.pbb");

        ClientConfig config = JsonConvert.DeserializeObject<ClientConfig>(File.ReadAllText(input));
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(output)));
        using (var stream = File.Create(output))
        {
            ProtoBuf.Serializer.Serialize(stream, config);
        }
        Console.WriteLine("Wrote {0} ({1} bytes) from {2}", output, new FileInfo(output).Length, input);
        return 0;
    }

    // The repository root: the folder that holds IxvoVia.sln, searched upward from here.
    static string FindRoot()
    {
        var dir = new DirectoryInfo(Directory.GetCurrentDirectory());
        while (dir != null && !File.Exists(Path.Combine(dir.FullName, "IxvoVia.sln")))
        {
            dir = dir.Parent;
        }
        return dir != null ? dir.FullName : Directory.GetCurrentDirectory();
    }
}
