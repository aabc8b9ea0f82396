// The host example: it plays the part of the game's script runtime, which can't run here. It loads
// the scripts as the runtime would, then takes the player's actions from standard input, one a line.
// Its working folder is the game folder, holding scripts/.
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using GTA;
using GTA.Math;

static class Host
{
    static void Main()
    {
        CultureInfo.DefaultThreadCurrentCulture = Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        new The_Gardevia_Menu.Gardevia_Menu();
        new The_Lifeivader_Heist.The_mod();
        new The_Lifeivader_Heist.The_heist();
        var player = Game.Player.Character;
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            var word = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            try
            {
                switch (word[0])
                {
                    case "key": Game.RunFrame((Keys)Enum.Parse(typeof(Keys), word[1])); break;
                    case "wait": for (int frames = (int)(double.Parse(word[1]) * 100); frames > 0; frames--) Game.RunFrame(); break;
                    case "goto": player.Position = new Vector3(float.Parse(word[1]), float.Parse(word[2]), float.Parse(word[3])); break;
                    case "wanted": Game.Player.WantedLevel = int.Parse(word[1]); break;
                    case "die": player.IsDead = true; break;
                    case "arrest": Game.Player.IsBeingArrested = true; break;
                    case "respawn": player.IsDead = Game.Player.IsBeingArrested = false; break;
                    case "enter":
                        player.CurrentVehicle = World.Vehicles.Where(v => v.Exists()).OrderBy(v => v.Position.DistanceTo(player.Position)).First();
                        Game.Show("player in " + player.CurrentVehicle.Name);
                        break;
                    default: throw new FormatException();
                }
            }
            catch (SystemException)
            {
                Console.WriteLine("usage: key NAME | wait SECONDS | goto X Y Z | wanted N | die | arrest | respawn | enter");
            }
        }
    }
}
