/*
 * Finds an executable and a script one directory above the launcher, then runs the executable in
 * Node mode on that script, passing the launcher's own arguments after it. Every argument is
 * quoted so the child rebuilds the same argument list. The child's exit code becomes this
 * process's exit code; a missing file or a thrown exception returns 1.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;

internal static class CliLauncher
{
    private static int Main(string[] arguments)
    {
        try
        {
            var launcherDirectory = AppDomain.CurrentDomain.BaseDirectory;
            var applicationRoot = Path.GetFullPath(Path.Combine(launcherDirectory, ".."));
            var electronExecutable = Path.Combine(applicationRoot, "The Proper Volume Karaoke Studio.exe");
            var cliEntry = Path.Combine(applicationRoot, "resources", "studio-cli.cjs");

            if (!File.Exists(electronExecutable) || !File.Exists(cliEntry))
            {
                Console.Error.WriteLine("The KaraStudio CLI could not find the application beside its launcher. Reinstall KaraStudio or restore the portable folder.");
                return 1;
            }

            var startInfo = new ProcessStartInfo
            {
                FileName = electronExecutable,
                Arguments = string.Join(" ", new[] { cliEntry }.Concat(arguments).Select(QuoteArgument)),
                UseShellExecute = false
            };
            // Makes Electron run the script as plain Node instead of opening the application.
            startInfo.EnvironmentVariables["ELECTRON_RUN_AS_NODE"] = "1";
            startInfo.EnvironmentVariables.Remove("ELECTRON_NO_ATTACH_CONSOLE");

            using (var process = Process.Start(startInfo))
            {
                process.WaitForExit();
                return process.ExitCode;
            }
        }
        catch (Exception error)
        {
            Console.Error.WriteLine("The KaraStudio CLI could not start: " + error.Message);
            return 1;
        }
    }

    internal static string QuoteArgument(string argument)
    {
        var builder = new StringBuilder("\"");
        var backslashes = 0;

        foreach (var character in argument)
        {
            if (character == '\\')
            {
                backslashes++;
                continue;
            }

            // Backslashes before a quote are doubled plus one so the quote stays literal, e.g. a\"
            // becomes a\\\"; elsewhere they are copied unchanged.
            builder.Append('\\', character == '"' ? backslashes * 2 + 1 : backslashes);
            builder.Append(character);
            backslashes = 0;
        }

        // Trailing backslashes are doubled so they cannot escape the closing quote: C:\dir\
        // becomes "C:\dir\\".
        builder.Append('\\', backslashes * 2);
        return builder.Append('"').ToString();
    }
}
