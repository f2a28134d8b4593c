using System.Diagnostics;

namespace Game.Tests;

/// <summary>
/// Starts the game afresh in its own process (examples/Play, as a player would), feeds it command
/// lines and returns what it printed. The save folder is the test's own, so runs can share it to
/// see progress survive a restart.
/// </summary>
public sealed class PlayRun
{
    public string SaveDir { get; } = Directory.CreateTempSubdirectory("play-save-").FullName;

    /// <summary>A run whose save already holds these saved player fields (JSON members).</summary>
    public static PlayRun WithSave(string playerInfo)
    {
        var run = new PlayRun();
        File.WriteAllText(Path.Combine(run.SaveDir, "GameData.json"), "{\"playerInfo\":{" + playerInfo + "}}");
        return run;
    }

    public string Run(string commands, int seed = 1)
    {
        var start = new ProcessStartInfo("dotnet")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            WorkingDirectory = AppContext.BaseDirectory,
        };
        foreach (var arg in new[] { Path.Combine(AppContext.BaseDirectory, "Play.dll"), "--seed", seed.ToString(), "--save", SaveDir })
            start.ArgumentList.Add(arg);
        using var process = Process.Start(start)!;
        var error = process.StandardError.ReadToEndAsync();
        process.StandardInput.Write(commands.Replace("\r", ""));
        process.StandardInput.Close();
        string output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        Assert.True(process.ExitCode == 0, output + error.Result);
        return output;
    }

    /// <summary>The text after "> command" up to the next command line.</summary>
    public static string After(string output, string command, int occurrence = 1)
    {
        int at = -1;
        for (int i = 0; i < occurrence; i++)
        {
            at = output.IndexOf("> " + command + "\n", at + 1, StringComparison.Ordinal);
            Assert.True(at >= 0, $"no '{command}' #{occurrence} in:\n{output}");
        }
        int from = at + command.Length + 3;
        int next = output.IndexOf("\n> ", from - 1, StringComparison.Ordinal);
        return next < 0 ? output[from..] : output[from..(next + 1)];
    }
}
