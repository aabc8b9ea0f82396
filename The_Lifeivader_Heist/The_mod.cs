/*
 * Starts the heist from Gardevia_Menu, runs its briefing, then hands control to The_heist through
 * static fields. While Gardevia_Menu.lifeen is set, each 100 ms tick sets en and places the house
 * blip. Coming within 1 unit of the house with en set plays three voiced lines while the player is
 * frozen. LifeinvaderHeist then spawns the car, marks the office and sets anotherscript and
 * The_heist.heistgoingon. The car, the blips and the house position are static so The_heist can
 * remove them and reuse the house for delivery.
 */
using System;
using System.Collections.Generic;
using GTA;
using GTA.Native;
using The_Gardevia_Menu;
using GTA.Math;
using The_Lifeivader_Heist;

namespace The_Lifeivader_Heist
{
    public class The_mod : Script
    {
        private System.Media.SoundPlayer externalsound;
        /// <summary>
        /// Static so The_heist can delete the car on failure or success.
        /// </summary>
        public static Vehicle kuruma;
        static public Blip kur;
        /// <summary>
        /// Holds the briefing blip first, and later the delivery blip that The_heist.MissionFinal
        /// assigns.
        /// </summary>
        static public Blip Rugzhouse;
        /// <summary>
        /// Marks the office; The_heist removes it when the guards spawn or on failure.
        /// </summary>
        public static Blip lie;
        public static Vector3 Rugzhousepos;
        static public bool firstime;
        public static bool en = false;
        /// <summary>
        /// Hand-off flag read by The_heist's tick, which spawns the guards and clears it.
        /// </summary>
        public static bool anotherscript = false;
        /// <summary>
        /// explaining stops the briefing from playing again while the player stays within 1 unit of the
        /// house.
        /// </summary>
        private bool explaining = false;

        public The_mod()
        {
            Rugzhousepos = new Vector3(1269.158f, -1710.643f, 54.771f);
            KeyUp += Menukey;
            Tick += General;
            Interval = 100;
            World.DrawMarker(MarkerType.VerticalCylinder, Rugzhousepos, Vector3.Zero, Vector3.Zero, new Vector3(0.5f, 0.5f, 0.5f), System.Drawing.Color.Yellow);
        }
        /// <summary>
        /// The briefing needs en, which only the lifeen check below sets, so the briefing can start
        /// only on a tick after the heist is enabled.
        /// </summary>
        public void General(object sender, EventArgs e)
        {   if(en && Game.Player.Character.Position.DistanceTo(Rugzhousepos)<1)
            {
                if(!explaining)
                    {
                    explaining = true;
                    // The briefing plays only while the heist has been started (en), so Gotomyhouse
                    // has already created Rugzhouse.
                    Rugzhouse.ShowRoute = false;
                    Explain();
                    }
            }
            if (Gardevia_Menu.lifeen)
            {
                en = true;
                Gotomyhouse();
            }
        }
        public void Menukey(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.L)
            {

            }
        }
        public void Gotomyhouse()
        {
            if (en == true)
            {
                UI.Notify("Come over to my place at Blip ~g~ H ~w~to get the details", false);
                UI.ShowSubtitle("Go to ~g~ Gardevia House");
                Rugzhouse = World.CreateBlip(Rugzhousepos);
                Rugzhouse.Sprite = (BlipSprite)428;
                Rugzhouse.Color = BlipColor.Green;
                Rugzhouse.ShowRoute = true;
            }
        }
        public void Explain()
        {
            // Both flags must be set, so a call that does not come through the General trigger
            // does nothing.
            if (en == true && explaining == true)
            {
                // Three clips play back to back, about 17.4 s in all (7.25 + 7.15 + 3), with the
                // player frozen; each wait sets how long its clip is heard before Stop.
                Game.Player.Character.FreezePosition = true;
                UI.ShowSubtitle("Gardevia007: The plan is simple. Go in the LifeInvader office and kill all guards there",7000);
                externalsound = new System.Media.SoundPlayer();
                externalsound.SoundLocation = ".\\scripts\\The Lifeinvader Heist\\1lh.wav";
                externalsound.Load();
                externalsound.Play();
                Wait(7250);
                externalsound.Stop();
                UI.ShowSubtitle("Gardevia007: And then hack into the system by an USB which I have kept in the Kuruma.", 7000);
                externalsound = new System.Media.SoundPlayer();
                externalsound.SoundLocation = ".\\scripts\\The Lifeinvader Heist\\2lh.wav";
                externalsound.Load();
                externalsound.Play();
                Wait(7150);
                externalsound.Stop();
                UI.ShowSubtitle("now get the car and go!",3000);
                externalsound = new System.Media.SoundPlayer();
                externalsound.SoundLocation = ".\\scripts\\The Lifeinvader Heist\\3lh.wav";
                externalsound.Load();
                externalsound.Play();
                Wait(3000);
                externalsound.Stop();
                Game.Player.Character.FreezePosition = false;
                // LifeinvaderHeist clears en, so after this returns the General check cannot start
                // the briefing again.
                LifeinvaderHeist();
                Rugzhouse.Remove();
                explaining = false;
            }
        }
        public void LifeinvaderHeist()
        {
            if (en == true)
            {
                The_heist.heistgoingon = true;
                en = false;
                kuruma = World.CreateVehicle((Model)0x187D938D, new Vector3(1279.391f, -1735.599f, 52.224f));
                kur = kuruma.AddBlip();
                kur.Color = BlipColor.Blue;
                UI.ShowSubtitle("Get in the car ~b~Kuruma");
                Rugzhouse.Remove();
                // Same coordinates as The_heist.lieo, the point that triggers the guard spawn.
                lie = World.CreateBlip(new Vector3(-1046.783f, -220.309f, 37.859f));
                lie.ShowRoute = true;
                anotherscript = true;
            }
        }


    }
}
