using System.Diagnostics;
using System.IO;
using Xunit;

/// <summary>Each test plays the game through the host example, in a process of its own, as a player would.</summary>
public class HostTests
{
    static string PlayIn(string gameFolder, params string[] actions)
    {
        var start = new ProcessStartInfo("mono", "\"" + Path.Combine(Directory.GetCurrentDirectory(), "Host.exe") + "\"")
        {
            WorkingDirectory = gameFolder,
            UseShellExecute = false,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
        };
        start.EnvironmentVariables["MONO_IOMAP"] = "all";
        using (var host = Process.Start(start))
        {
            host.StandardInput.Write(string.Join("\n", actions) + "\n");
            host.StandardInput.Close();
            string output = host.StandardOutput.ReadToEnd();
            host.WaitForExit();
            return output;
        }
    }

    static string Play(params string[] actions) => PlayIn(Directory.GetCurrentDirectory(), actions);

    [Fact]
    public void F9OpensAndClosesTheMenu()
    {
        string output = Play("key F8", "key F9", "key F9", "key F9");
        Assert.StartsWith("[0.00] notify: Thank you for downloading my mods! ~ Mireren\n[0.00] notify: Press F9 to Open Gardevia Menu\n", output);
        Assert.Contains("[0.02] menu shown: Mod Menu  - Manage scripts created by Mireren Here!\n[0.02] menu item: > Life Invader Heist Mod", output);
        Assert.Contains("[0.03] menu hidden: Mod Menu \n[0.04] menu shown:", output);
        Assert.DoesNotContain("[0.01]", output);
        Assert.DoesNotContain("[0.04] menu hidden", output);

        string withoutHeist = PlayIn(Path.GetTempPath(), "key F9");
        Assert.Contains("[0.01] menu shown: Mod Menu ", withoutHeist);
        Assert.DoesNotContain("menu item:", withoutHeist);
    }
}
