using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;

namespace CwtD.Tests
{
    /// <summary>
    /// Runs the start (the built example) as a separate process per start, with its own HOME (so
    /// PlayerPrefs persist between the starts of one test only), typed commands on stdin.
    /// </summary>
    public sealed class StartRunner : IDisposable
    {
        public string Home { get; } = Path.Combine(Path.GetTempPath(), "cwtd-start-" + Guid.NewGuid().ToString("N"));

        public StartRunner()
        {
            // The game saves under the user's Documents folder, which must exist to be found.
            Directory.CreateDirectory(Path.Combine(Home, "Documents"));
        }

        /// <summary>Seeds UnityEngine.Random in the starts that follow (CWTD_SEED), so they repeat exactly.</summary>
        public int? Seed { get; set; }

        public string PlayerPrefs => File.Exists(Path.Combine(Home, ".cwtd-playerprefs.json")) ? File.ReadAllText(Path.Combine(Home, ".cwtd-playerprefs.json")) : "";

        /// <summary>One start: the commands, one a line; returns what it printed.</summary>
        public string Run(string commands, string scene = null)
        {
            var info = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
                WorkingDirectory = Home,
            };
            info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Example.dll"));
            if (scene != null)
            {
                info.ArgumentList.Add(scene);
            }
            info.Environment["HOME"] = Home;
            info.Environment["CWTD_SEED"] = Seed?.ToString();
            using Process process = Process.Start(info);
            var output = process.StandardOutput.ReadToEndAsync();
            var errors = process.StandardError.ReadToEndAsync();
            try
            {
                process.StandardInput.Write(commands.Replace("\r", ""));
                process.StandardInput.Close();
            }
            catch (IOException)
            {
                // The run ended (quit) before reading all input.
            }
            if (!process.WaitForExit(60000))
            {
                process.Kill(true);
                throw new TimeoutException("The start did not end within 60 s:\n" + output.Result);
            }
            if (process.ExitCode != 0 || errors.Result != "")
            {
                throw new InvalidOperationException($"The start failed ({process.ExitCode}):\n{errors.Result}\n{output.Result}");
            }
            return output.Result;
        }

        /// <summary>The output of each `show`, in order (a show begins with its "scenes:" line).</summary>
        public static List<string[]> Shows(string output)
        {
            var shows = new List<string[]>();
            var current = new List<string>();
            foreach (string line in output.Split('\n').Select(l => l.TrimEnd('\r')))
            {
                if (line.StartsWith("scenes: ") && current.Count > 0 && current[0].StartsWith("scenes: "))
                {
                    shows.Add(current.ToArray());
                    current.Clear();
                }
                if (line.StartsWith("scenes: ") || current.Count > 0 && current[0].StartsWith("scenes: "))
                {
                    current.Add(line);
                }
            }
            if (current.Count > 0)
            {
                shows.Add(current.ToArray());
            }
            return shows;
        }

        /// <summary>The value after "key: " in a show, or null.</summary>
        public static string Value(string[] show, string key)
        {
            return show.FirstOrDefault(l => l.StartsWith(key + ": "))?.Substring(key.Length + 2);
        }

        public static float Number(string[] show, string key)
        {
            return float.Parse(Value(show, key).Split(' ')[0], CultureInfo.InvariantCulture);
        }

        /// <summary>A clickable object's screen point in a show.</summary>
        public static (int x, int y) Point(string[] show, string name)
        {
            string[] parts = Value(show, "clickable " + name).Split(' ');
            return (int.Parse(parts[0]), int.Parse(parts[1]));
        }

        public void Dispose()
        {
            try
            {
                Directory.Delete(Home, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
