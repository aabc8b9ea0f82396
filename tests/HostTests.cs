/*
 * Each test starts the host example as a separate mono process, writes a whole script of player
 * actions to its standard input and then checks the printed lines, which carry the game clock.
 * PlayIn is the only runner, and Play calls it with the test's own folder as the game folder.
 * AssertInOrder checks that expected fragments occur in sequence, so a test can pin down both when
 * something happened and what came before it. Action constants that hold several lines joined by
 * "\n" count as several actions, because PlayIn writes its actions out newline-separated.
 */
using System.Diagnostics;
using System.IO;
using Xunit;

/// <summary>Each test plays the game through the host example, in a process of its own, as a player would.</summary>
public class HostTests
{
    /// <summary>
    /// Host.exe is always taken from the test's current directory, while the working directory,
    /// which the host treats as the game folder, can be any folder.
    /// </summary>
    static string PlayIn(string gameFolder, params string[] actions)
    {
        var start = new ProcessStartInfo("mono", "\"" + Path.Combine(Directory.GetCurrentDirectory(), "Host.exe") + "\"")
        {
            WorkingDirectory = gameFolder,
            UseShellExecute = false,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
        };
        // This Mono setting makes file lookups ignore case and accept either slash, as paths on
        // Windows do.
        start.EnvironmentVariables["MONO_IOMAP"] = "all";
        using (var host = Process.Start(start))
        {
            host.StandardInput.Write(string.Join("\n", actions) + "\n");
            // Closing input makes the host's ReadLine return null, which ends its loop and so the
            // process.
            host.StandardInput.Close();
            // Reading all output before WaitForExit keeps the host from blocking on a full output
            // pipe, which would leave both processes waiting.
            string output = host.StandardOutput.ReadToEnd();
            host.WaitForExit();
            return output;
        }
    }

    static string Play(params string[] actions) => PlayIn(Directory.GetCurrentDirectory(), actions);

    /// <summary>
    /// Each search starts just past the previous match, so the fragments must appear in the given
    /// order. For example, with "a" then "b" on "b a b", "a" is found at 2, the search moves to 3,
    /// and "b" is found at 4.
    /// </summary>
    static void AssertInOrder(string output, params string[] lines)
    {
        int at = 0;
        foreach (var line in lines)
        {
            int found = output.IndexOf(line, at);
            Assert.True(found >= 0, "not found after position " + at + ": " + line);
            at = found + line.Length;
        }
    }

    const string House = "goto 1269.158 -1710.643 54.771", Office = "goto -1046.783 -220.309 37.859", Terminal = "goto -1053.683 -230.545 44.021";
    // The heist from the menu to the end of the hack, with five stars on; then the call and the delivery.
    const string ToTheHack = "key F9\nkey Enter\nwait 1\n" + House + "\nwait 18\n" + Office + "\nwait 11\n" + Terminal + "\nwait 31";
    /// <summary>
    /// Clearing the wanted level is the first step after the hack; the waits give the delivery
    /// scenes time to play.
    /// </summary>
    const string Delivery = "wanted 0\nwait 22\n" + House + "\nwait 31";

    [Fact]
    public void F9OpensAndClosesTheMenu()
    {
        // Each key action is one 10 ms frame, so F8 falls at 0.01 and the F9s at 0.02, 0.03 and
        // 0.04, Back at 0.05 and the last F9 at 0.06. "[0.00]" lines can only be printed while the
        // scripts are being constructed, because RunFrame advances the clock before any script
        // runs.
        string output = Play("key F8", "key F9", "key F9", "key F9", "key Back", "key F9");
        Assert.StartsWith("[0.00] notify: Thank you for downloading my mods! ~ Mireren\n[0.00] notify: Press F9 to Open Gardevia Menu\n", output);
        Assert.Contains("[0.02] menu shown: Mod Menu  - Manage scripts created by Mireren Here!\n[0.02] menu item: > Life Invader Heist Mod", output);
        Assert.Contains("[0.03] menu hidden: Mod Menu \n[0.04] menu shown:", output);
        // Nothing at 0.01 means F8 had no visible effect.
        Assert.DoesNotContain("[0.01]", output);
        // The third F9 reopens the menu without hiding it in the same frame.
        Assert.DoesNotContain("[0.04] menu hidden", output);
        Assert.Contains("[0.05] menu hidden: Mod Menu \n[0.06] menu shown:", output);

        // An empty temporary folder as game folder still gives a working menu, but one with no
        // items.
        string withoutHeist = PlayIn(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName, "key F9");
        Assert.Contains("[0.01] menu shown: Mod Menu ", withoutHeist);
        Assert.DoesNotContain("menu item:", withoutHeist);
    }

    [Fact]
    public void HeistPlaysFromTheMenuToTheRewardAndAgain()
    {
        // "wait S" runs S × 100 frames. After the delivery, the last Enter, Office, Terminal and
        // wait play the heist again, which the final three expected fragments check.
        string output = Play(House, "wait 1", "goto 0 0 0", ToTheHack, Delivery, "key Enter", "wait 18", Office, "wait 11", Terminal, "wait 1");
        Assert.DoesNotContain("error:", output);
        // The briefing notification must come before any Gardevia007 line.
        Assert.True(output.IndexOf("Gardevia007") > output.IndexOf("notify: Come over"), "briefing before the start");
        AssertInOrder(output,
            "[1.10] notify: Come over to my place at Blip ~g~ H ~w~to get the details", "[1.10] subtitle: Go to ~g~ Gardevia House",
            "blip 1 created at 1269.158, -1710.643, 54.771", "blip 1 sprite 428", "blip 1 colour Green", "blip 1 route on",
            "[2.10] blip 1 route off", "[2.10] player frozen", "[2.10] subtitle: Gardevia007: The plan is simple",
            "[9.35] subtitle: Gardevia007: And then hack", "[16.50] subtitle: now get the car and go!", "[19.50] player unfrozen",
            "vehicle 1 created, model 0x187D938D, at 1279.391, -1735.599, 52.224", "blip 2 created on vehicle 1", "blip 2 colour Blue",
            "subtitle: Get in the car ~b~Kuruma", "blip 1 removed", "blip 3 created at -1046.783, -220.309, 37.859", "blip 3 route on",
            "[20.03] ped 2 created", "ped 6 created", "ped 4 given Minigun, 1500 rounds", "blip 8 colour Red", "[20.03] subtitle: Kill all ~r~ Guards!",
            "[30.03] notify: Go to ~g~System Room", "[30.03] blip 9 created at -1053.683, -230.545, 44.021", "blip 9 colour Green", "blip 3 removed",
            "[31.03] subtitle: ~b~Hacking~w~ system", "[61.03] ped 2 deleted", "ped 6 deleted", "blip 8 removed", "blip 9 removed",
            "subtitle: Well Done!", "wanted level 5", "[62.02] wanted level 0",
            "[67.03] subtitle: ~r~Unknown~w~: So you", "[75.03] subtitle: ~r~Unknown~w~: and tell him",
            "[83.03] subtitle: Go to ~g~ Gardevia House ~w~ to deliver the data", "blip 10 created at 1269.158, -1710.643, 54.771", "blip 10 route on",
            "[84.03] subtitle: Gardevia007: Thanks for delivering", "player frozen", "[104.13] subtitle: Mission ~g~ succeded!",
            "[114.13] subtitle: You got ~g~ 100000$!", "player money 100000 (+100000)", "blip 10 removed", "blip 2 removed", "vehicle 1 deleted", "player unfrozen",
            "notify: Come over", "subtitle: Gardevia007: The plan is simple", "subtitle: ~b~Hacking~w~ system");
    }

    [Fact]
    public void FailureEndsTheHeistAndOnlyOnce()
    {
        const string ToTheOffice = "key F9\nkey Enter\nwait 1\n" + House + "\nwait 18";
        string output = Play(ToTheOffice, "die", "wait 11", "respawn", Office, "wait 1", "die", "wait 11");
        AssertInOrder(output, "[19.02] player dead", "vehicle 1 deleted", "blip 2 removed", "blip 3 removed", "[19.03] subtitle: Mission ~r~Failed!",
            "[29.03] subtitle: You are charged ~r~ $1000 ~w~ for commiting a big crime", "player money -1000 (-1000)", "player at -1046.783", "[31.02] player dead");
        Assert.DoesNotContain("Creating peds", output);
        Assert.Equal(output.IndexOf("Failed!"), output.LastIndexOf("Failed!"));

        // Dying during the gunfight cleans up the guards and blips and never reaches the hack.
        output = Play(ToTheOffice, Office, "wait 11", "die", "wait 11", "respawn", Terminal, "wait 31");
        AssertInOrder(output, "[29.03] blip 9 created", "ped 6 deleted", "blip 8 removed", "blip 9 removed", "subtitle: Mission ~r~Failed!");
        Assert.DoesNotContain("Hacking", output);

        // An arrest during the chase fails the mission, so neither the call nor the reward
        // follows.
        output = Play(ToTheHack, "arrest", "wait 11", "respawn", Delivery);
        AssertInOrder(output, "wanted level 5", "player being arrested", "subtitle: Mission ~r~Failed!", "player money -1000");
        Assert.DoesNotContain("Unknown", output);
        Assert.DoesNotContain("100000", output);

        // Dying on the way to deliver removes the delivery blip, so reaching the house afterwards
        // starts no delivery scene.
        output = Play(ToTheHack, "wanted 0", "wait 22", "die", "wait 11", "respawn", House, "wait 31");
        AssertInOrder(output, "blip 10 created", "blip 10 removed", "subtitle: Mission ~r~Failed!");
        Assert.DoesNotContain("Thanks for delivering", output);

        // Once the reward is paid, death no longer fails the mission, and a car the player is
        // sitting in is not deleted.
        output = Play(ToTheHack, "enter", Delivery, "die", "wait 11");
        AssertInOrder(output, "player in vehicle 1", "player money 100000 (+100000)", "player dead");
        Assert.DoesNotContain("vehicle 1 deleted", output);
        Assert.DoesNotContain("Failed", output);
    }
}
