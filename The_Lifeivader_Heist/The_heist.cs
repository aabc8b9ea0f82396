/*
 * Runs the office half of the heist as a chain of stages polled by Heisttick. Reaching the office
 * spawns five armed guards and, ten seconds later, a terminal blip. Standing at the terminal
 * starts a 30 s hack, after which Escape sets five stars. Losing the stars plays a call and routes
 * the player to the house, where Missionsuc pays the reward. Stages hand off through static flags
 * shared with The_mod, which owns the car, the office and house blips and anotherscript. While
 * heistgoingon is set, death or arrest on any tick runs Missionfail, which removes what was
 * created and clears the flags.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GTA;
using GTA.Native;
using GTA.Math;

namespace The_Lifeivader_Heist
{
    /// <summary>
    /// Mission state for the office part of the heist, run on a 10 ms tick. The flags are static so
    /// The_mod can start the heist, and the stages run in this order: anotherscript spawns guards,
    /// hackon waits at the terminal, escaping waits for the wanted level to clear, deliver waits at the
    /// house.
    /// </summary>
    public class The_heist : Script
    {
        private System.Media.SoundPlayer externalsound;
        /// <summary>
        /// Set just before the guards are created; Missionfail deletes e1 to e5 and their blips
        /// only when it is true, and only Missionfail clears it.
        /// </summary>
        public static bool spawned = false;
        public static bool deliver = false;
        public static bool escaping = false;
        /// <summary>
        /// hacking marks that the hack has started, so standing at the terminal over later ticks does
        /// not start it again; Escape clears it when the hack ends.
        /// </summary>
        public static bool ho = false;
        public static bool hacking = false;
        public static bool hackon = false;
        public static bool heistgoingon = false;
        /// <summary>
        /// Set by Heisttick on death or arrest right before Missionfail, which checks it and clears
        /// it at the end.
        /// </summary>
        public static bool missionf = false;
        /// <summary>
        /// The terminal; the hack starts when the player comes within 2 units of it while hackon is
        /// set.
        /// </summary>
        public Vector3 hackpos;
        /// <summary>
        /// Same point as The_mod.lie; coming within 5 units of it while The_mod.anotherscript is
        /// set spawns the guards.
        /// </summary>
        public Vector3 lieo;
        Blip e1b;
        Blip e2b;
        Blip e3b;
        Blip e4b;
        Blip e5b;
        Blip hackblip;
        Ped e1;
        Ped e2;
        Ped e3;
        Ped e4;
        Ped e5;

        public The_heist()
        {
            hackpos = new Vector3(-1053.683f, -230.545f, 44.021f);
            Tick += Heisttick;
            // Interval is in milliseconds. Each Wait inside Heisttick holds the whole tick, so no
            // other stage and no fail check runs until it returns.
            Interval = 10;
            lieo = new Vector3(-1046.783f, -220.309f, 37.859f);
        }
        /// <summary>
        /// Runs its cleanup only when missionf is true. The tick sets missionf just before calling
        /// this, so cleanup happens on the tick of the death or arrest.
        /// </summary>
        public void Missionfail()
        {
            if (missionf)
            {
                if (spawned)
                {
                    // Peds and their blips are removed together, so no red blip is left for a
                    // deleted guard.
                    e1.Delete();
                    e2.Delete();
                    e3.Delete();
                    e4.Delete();
                    e5.Delete();
                    e1b.Remove();
                    e5b.Remove();
                    e4b.Remove();
                    e3b.Remove();
                    e2b.Remove();
                    spawned = false;
                }
                // Clearing these stops every later stage: no guards spawn, no hack, no call and
                // no reward once the mission has failed.
                The_mod.anotherscript = false;
                escaping = false;
                deliver = false;
                heistgoingon = false;
                // The car and the office and house blips belong to The_mod; they are removed here
                // whatever stage the heist had reached.
                The_mod.kuruma.Delete();
                The_mod.kur.Remove();
                The_mod.lie.Remove();
                The_mod.Rugzhouse.Remove();
                // hackblip exists only after Hack has run, and hackon marks that, so the blip is
                // removed only then.
                if(hackon)
                {
                    hackblip.Remove();
                    hacking = false;
                    ho = false;
                    hackon = false;
                }
                UI.ShowSubtitle("Mission ~r~Failed!");
                // The ten-second wait keeps the failure subtitle on screen before the charge
                // message replaces it.
                Wait(10000);
                UI.ShowSubtitle("You are charged ~r~ $1000 ~w~ for commiting a big crime");
                Game.Player.Character.Money -= 1000;
                missionf = false;
            }
        }
        public void Hack()
        {
            // Called from the spawn step in Heisttick, so the terminal appears ten seconds after
            // the guards, and that tick is held for the whole wait.
            Wait(10000);
            UI.Notify("Go to ~g~System Room");
            hackblip = World.CreateBlip(hackpos);
            hackblip.Color = BlipColor.Green;
            // hackon arms the terminal check in Heisttick; it stays set until Escape or
            // Missionfail clears it.
            hackon = true;


        }
        /// <summary>
        /// Assumes the guards, their blips and hackblip were all created, which is true only when the
        /// hack began after the spawn step.
        /// </summary>
        public void Escape()
        {
            
            // Any guard still alive when the hack ends is deleted with its blip, so no guards
            // remain during the escape.
            e1.Delete();
            e2.Delete();
            e3.Delete();
            e4.Delete();
            e5.Delete();
            e1b.Remove();
            e5b.Remove();
            e4b.Remove();
            e3b.Remove();
            e2b.Remove();
            hackblip.Remove();
            UI.ShowSubtitle("Well Done!You ~g~Hacked ~w~the system! Now lose the cops! ", 3000);
            hackon = false;
            hacking = false;
            // The escape stage sets five stars, and escaping makes the tick wait until the level drops
            // back to zero.
            Game.Player.WantedLevel = 5;
            escaping = true;


        }
        public void MissionFinal()
        {
            // Rugzhouse is reused: the briefing blip was removed in The_mod, and a new blip at the
            // same house now marks the delivery point.
            The_mod.Rugzhouse = World.CreateBlip(The_mod.Rugzhousepos);
            The_mod.Rugzhouse.Sprite = (BlipSprite)428;
            The_mod.Rugzhouse.Color = BlipColor.Green;
            The_mod.Rugzhouse.ShowRoute = true;
            // deliver makes Heisttick watch for the player within 2 units of Rugzhousepos.
            deliver = true;
        }
        public void Missionsuc()
        {
            // Runs while the player is frozen. With the 5.1 s clip before it and the 15 s and 10 s
            // waits here, the player stays frozen about 30.1 s before Heisttick releases them.
            Wait(15000);
            UI.ShowSubtitle("Mission ~g~ succeded!");
            Wait(10000);
            UI.ShowSubtitle("You got ~g~ 100000$!");
            Game.Player.Character.Money += 100000;
            deliver = false;
            heistgoingon = false;
            The_mod.Rugzhouse.Remove();
            // The car and its blip are removed only when the player is not inside the car;
            // otherwise both are left in the world.
            if(!Game.Player.Character.IsInVehicle(The_mod.kuruma))
            {
                The_mod.kur.Remove();
                The_mod.kuruma.Delete();
            }
        }

        public void Heisttick(object sender, EventArgs e)
        {
            // Stages are checked in a fixed order each tick. Each stage clears its own flag as it
            // sets the next, so these branches run one after another over the heist.
            if(deliver)
            {
                if(Game.Player.Character.Position.DistanceTo(The_mod.Rugzhousepos)<2)
                {
                    UI.ShowSubtitle("Gardevia007: Thanks for delivering the data. Soon your money will be transferred!",5000);
                    Game.Player.Character.FreezePosition = true;
                    // The clip path is relative, so it resolves against the game process's working
                    // directory; a new SoundPlayer is made for each clip.
                    externalsound = new System.Media.SoundPlayer();
                    externalsound.SoundLocation = ".\\scripts\\The Lifeinvader Heist\\4lh.wav";
                    externalsound.Load();
                    externalsound.Play();
                    Wait(5100);
                    externalsound.Stop();
                    // The freeze is released only after Missionsuc returns, since its waits run
                    // inside this tick.
                    Missionsuc();
                    Game.Player.Character.FreezePosition = false;
                }
            }
            if(escaping)
            {
                // Polled each tick until the five stars from Escape are gone. The call then runs
                // over 21 s of waits (5 + 8 + 3 + 5) before MissionFinal routes the player to the
                // house.
                if(Game.Player.WantedLevel==0)
                {
                    Wait(5000);
                    externalsound = new System.Media.SoundPlayer();
                     externalsound.SoundLocation = ".\\scripts\\The Lifeinvader Heist\\demon581.wav";
                    externalsound.Load();
                    externalsound.Play();
                    UI.ShowSubtitle("~r~Unknown~w~: So you are the one who hacked the Lifeinvader. *Giggles* Give my Greetings to Gardevia",8000);
                    Wait(8000);
                    UI.ShowSubtitle("~r~Unknown~w~: and tell him that I warned him",3100);
                    Wait(3000);
                    externalsound.Stop();
                    Wait(5000);
                    UI.ShowSubtitle("Go to ~g~ Gardevia House ~w~ to deliver the data",5000);
                    MissionFinal();
                    // Cleared after MissionFinal, so this branch runs once.
                    escaping = false;
                }
            }
            // Checked on every tick, but the flags let the hack start only while hackon is set and
            // hacking is not.
            if(Game.Player.Character.Position.DistanceTo(hackpos)<2)
            {
                if(hackon && !hacking && !ho)
                {
                    hacking = true;
                    UI.ShowSubtitle("~b~Hacking~w~ system. And wait there for a minute till it gets hacked!");
                    // ho is never set true anywhere in this file, so only hacking stops the hack from
                    // being repeated.
                    ho = false;
                    // The 30 s hack holds the tick and the position is not checked again, so
                    // Escape follows even if the player walks away.
                    Wait(30000);
                    Escape();
                }

            }
            if (heistgoingon == true)
            {
                // The death or arrest check runs on every tick while the heist is active.
                // Missionfail and Missionsuc clear heistgoingon, so a death after the end costs nothing.
                if (Game.Player.Character.IsDead || Function.Call<bool>(Hash.IS_PLAYER_BEING_ARRESTED, Game.Player, 0))
                {
                    missionf = true;
                    Missionfail();

                }
            }
            if (The_mod.anotherscript == true)
            {
                // An exception anywhere in this block is caught below. If it comes before
                // anotherscript is cleared, the spawn runs again on the next tick in range.
                try
                { 
                    if (Game.Player.Character.Exists() == true)
                    {
                        // Shows on every tick while the player exists and the guards have not yet
                        // spawned.
                        UI.Notify("tick working");
                        if (Game.Player.Character.Position.DistanceTo(lieo) < 5)
                        {
                            spawned = true;
                            UI.Notify("Creating peds");
                            e1 = World.CreatePed((Model)0x613E626C, new Vector3(-1059.123f, -247.448f, 44.021f));
                            e2 = World.CreatePed((Model)0x613E626C, new Vector3(-1070.403f, -249.655f, 44.021f));
                            e3 = World.CreatePed((Model)0x613E626C, new Vector3(-1079.793f, -247.667f, 44.021f));
                            e4 = World.CreatePed((Model)0x613E626C, new Vector3(-1070.129f, -244.926f, 40.706f));
                            e5 = World.CreatePed((Model)0x613E626C, new Vector3(-1053.408f, -236.177f, 39.733f));
                            e1.RelationshipGroup = 5;
                            e2.RelationshipGroup = 5;
                            e3.RelationshipGroup = 5;
                            e4.RelationshipGroup = 5;
                            e5.RelationshipGroup = 5;
                            e1.NeverLeavesGroup = true;
                            e5.NeverLeavesGroup = true;
                            e4.NeverLeavesGroup = true;
                            e3.NeverLeavesGroup = true;
                            e2.NeverLeavesGroup = true;
                            // Each guard gets 1000 rounds (1500 for the minigun), and
                            // CanSwitchWeapons is turned off for every guard except e2.
                            e1.Weapons.Give(WeaponHash.AssaultRifle, 1000, true, true);
                            e2.Weapons.Give(WeaponHash.AssaultShotgun, 1000, true, true);
                            e5.Weapons.Give(WeaponHash.HeavySniper, 1000, true, true);
                            e4.Weapons.Give(WeaponHash.APPistol, 1000, true, true);
                            e3.Weapons.Give(WeaponHash.Minigun, 1500, true, true);
                            e1.CanSwitchWeapons = false;
                            e5.CanSwitchWeapons = false;
                            e4.CanSwitchWeapons = false;
                            e3.CanSwitchWeapons = false;
                            e1.Task.GuardCurrentPosition();
                            e5.Task.GuardCurrentPosition();
                            e4.Task.GuardCurrentPosition();
                            e3.Task.GuardCurrentPosition();
                            e2.Task.GuardCurrentPosition();
                            // Guard tasks are set first and FightAgainst after them;
                            // AlwaysKeepTask then keeps the fight task in place.
                            e1.Task.FightAgainst(Game.Player.Character);
                            e5.Task.FightAgainst(Game.Player.Character);
                            e4.Task.FightAgainst(Game.Player.Character);
                            e3.Task.FightAgainst(Game.Player.Character);
                            e2.Task.FightAgainst(Game.Player.Character);
                            e5.AlwaysKeepTask = true;
                            e4.AlwaysKeepTask = true;
                            e3.AlwaysKeepTask = true;
                            e2.AlwaysKeepTask = true;
                            e1.AlwaysKeepTask = true;
                            e1b = e1.AddBlip();
                            e5b = e5.AddBlip();
                            e4b = e4.AddBlip();
                            e3b = e3.AddBlip();
                            e2b = e2.AddBlip();
                            e1b.Color = BlipColor.Red;
                            e5b.Color = BlipColor.Red;
                            e4b.Color = BlipColor.Red;
                            e3b.Color = BlipColor.Red;
                            e2b.Color = BlipColor.Red;
                            // Cleared before Hack so that, when Hack's ten-second wait ends, the
                            // next tick does not spawn a second set of guards.
                            The_mod.anotherscript = false;
                            UI.ShowSubtitle("Kill all ~r~ Guards!");
                            Hack();
                            // The office blip stays on the map until Hack's wait ends.
                            The_mod.lie.Remove();

                        }
                    }
                }
                catch
                {
                    UI.Notify("not working");
                }
            }
        }
    }
}
