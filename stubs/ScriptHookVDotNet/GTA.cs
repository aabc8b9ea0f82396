// A stand-in for the ScriptHookVDotNet runtime (its version-2 API) and for the game itself, which
// can't run here. It holds only the members that the mods call, and what the host example and the
// NativeUI replacement need to drive them. The game runs in frames of 10 ms of game time, and all
// that the player would see of it is printed, one line each.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using GTA.Math;

namespace GTA
{
    public abstract class Script
    {
        static readonly List<Script> scripts = new List<Script>();
        [ThreadStatic] static Script current;
        readonly SemaphoreSlim resumed = new SemaphoreSlim(0), yielded = new SemaphoreSlim(0);
        Thread thread;
        bool stopped;
        int lastTick;

        protected Script()
        {
            scripts.Add(this);
        }

        public event EventHandler Tick;
        public event KeyEventHandler KeyUp;
        public int Interval { get; set; }

        /// <summary>Hands the frame back to the game and returns once the game clock has moved on by ms.</summary>
        public static void Wait(int ms)
        {
            int until = Game.GameTime + ms;
            do current.Yield(); while (Game.GameTime < until);
        }

        void Yield()
        {
            yielded.Release();
            resumed.Wait();
        }

        /// <summary>Resumes each script in turn, on its own thread, one at a time.</summary>
        internal static void RunScripts()
        {
            foreach (var script in scripts)
            {
                if (script.stopped) continue;
                if (script.thread == null)
                {
                    script.thread = new Thread(script.Run) { IsBackground = true };
                    script.thread.Start();
                }
                else script.resumed.Release();
                script.yielded.Wait();
            }
        }

        void Run()
        {
            current = this;
            try
            {
                while (true)
                {
                    foreach (var key in Game.KeysThisFrame) KeyUp?.Invoke(this, new KeyEventArgs(key));
                    if (Game.GameTime - lastTick >= Interval)
                    {
                        lastTick = Game.GameTime;
                        Tick?.Invoke(this, EventArgs.Empty);
                    }
                    Yield();
                }
            }
            catch (Exception e) when (!(e is ThreadAbortException))
            {
                // As the runtime aborts a failing script: this one stops, the others go on.
                Game.Show("error: " + GetType().Name + " stopped by " + e.GetType().Name + ": " + e.Message);
                stopped = true;
                yielded.Release();
            }
        }
    }

    public static class Game
    {
        public static Player Player { get; } = new Player();
        public static int GameTime { get; private set; }
        public static Keys[] KeysThisFrame { get; private set; } = new Keys[0];

        /// <summary>One frame: the clock moves on by 10 ms, and the scripts see the keys pressed in it.</summary>
        public static void RunFrame(params Keys[] keys)
        {
            GameTime += 10;
            KeysThisFrame = keys;
            Script.RunScripts();
            KeysThisFrame = new Keys[0];
        }

        public static void Show(string line)
        {
            Console.WriteLine("[" + (GameTime / 1000.0).ToString("0.00") + "] " + line);
        }
    }

    public sealed class Player
    {
        int wantedLevel;
        bool beingArrested;

        public Ped Character { get; } = new Ped("player");

        public int WantedLevel
        {
            get { return wantedLevel; }
            set { if (wantedLevel != value) Game.Show("wanted level " + value); wantedLevel = value; }
        }

        public bool IsBeingArrested
        {
            get { return beingArrested; }
            set { if (beingArrested != value) Game.Show(value ? "player being arrested" : "player no longer arrested"); beingArrested = value; }
        }
    }

    public static class UI
    {
        /// <summary>
        /// The blinking flag is ignored and the message is only printed; ScriptHookVDotNet posts
        /// the notification to the game's feed.
        /// </summary>
        public static void Notify(string message, bool blinking = false)
        {
            Game.Show("notify: " + message);
        }

        /// <summary>
        /// The duration is ignored here; ScriptHookVDotNet keeps the subtitle on screen for that
        /// many milliseconds.
        /// </summary>
        public static void ShowSubtitle(string message, int duration = 2500)
        {
            Game.Show("subtitle: " + message);
        }
    }

    public static class World
    {
        public static List<Vehicle> Vehicles { get; } = new List<Vehicle>();

        public static void DrawMarker(MarkerType type, Vector3 pos, Vector3 dir, Vector3 rot, Vector3 scale, Color color)
        {
            Game.Show("marker " + type + " at " + pos + ", " + color.Name);
        }

        public static Blip CreateBlip(Vector3 position)
        {
            return new Blip("at " + position);
        }

        public static Vehicle CreateVehicle(Model model, Vector3 position)
        {
            var vehicle = new Vehicle(model, position);
            Vehicles.Add(vehicle);
            return vehicle;
        }

        public static Ped CreatePed(Model model, Vector3 position)
        {
            return new Ped(model, position);
        }
    }

    public abstract class Entity
    {
        static int count;
        Vector3 position;
        bool exists = true, frozen;

        internal Entity(string name)
        {
            Name = name;
        }

        internal Entity(string kind, Model model, Vector3 position) : this(kind + " " + ++count)
        {
            this.position = position;
            Game.Show(Name + " created, model " + model + ", at " + position);
        }

        public string Name { get; }

        public Vector3 Position
        {
            get { return position; }
            set { position = value; Game.Show(Name + " at " + value); }
        }

        public bool FreezePosition
        {
            get { return frozen; }
            set { if (frozen != value) Game.Show(Name + (value ? " frozen" : " unfrozen")); frozen = value; }
        }

        /// <summary>
        /// Existence here is a flag that only Delete clears; in ScriptHookVDotNet it asks the game
        /// whether the entity's handle is still valid.
        /// </summary>
        public bool Exists()
        {
            return exists;
        }

        public void Delete()
        {
            if (exists) Game.Show(Name + " deleted");
            exists = false;
        }

        public Blip AddBlip()
        {
            return new Blip("on " + Name);
        }
    }

    public sealed class Vehicle : Entity
    {
        internal Vehicle(Model model, Vector3 position) : base("vehicle", model, position) { }
    }

    public sealed class Ped : Entity
    {
        int money;
        bool dead;

        internal Ped(string name) : base(name)
        {
            Weapons = new WeaponCollection(this);
        }

        internal Ped(Model model, Vector3 position) : base("ped", model, position)
        {
            Weapons = new WeaponCollection(this);
        }

        public WeaponCollection Weapons { get; }
        public Tasks Task { get; } = new Tasks();
        public Vehicle CurrentVehicle { get; set; }
        public int RelationshipGroup { get; set; }
        public bool NeverLeavesGroup { get; set; }
        public bool CanSwitchWeapons { get; set; }
        public bool AlwaysKeepTask { get; set; }

        public int Money
        {
            get { return money; }
            set { Game.Show(Name + " money " + value + " (" + (value - money).ToString("+0;-0") + ")"); money = value; }
        }

        public bool IsDead
        {
            get { return dead; }
            set { if (dead != value) Game.Show(Name + (value ? " dead" : " back on their feet")); dead = value; }
        }

        public bool IsInVehicle(Vehicle vehicle)
        {
            return CurrentVehicle == vehicle;
        }
    }

    public sealed class WeaponCollection
    {
        readonly Ped owner;

        internal WeaponCollection(Ped owner)
        {
            this.owner = owner;
        }

        public void Give(WeaponHash weapon, int ammo, bool equipNow, bool isAmmoLoaded)
        {
            Game.Show(owner.Name + " given " + weapon + ", " + ammo + " rounds");
        }
    }

    /// <summary>The peds' AI is the game's own; here a task is only taken.</summary>
    public sealed class Tasks
    {
        /// <summary>
        /// Both task calls are empty, so peds neither guard nor fight; ScriptHookVDotNet hands the
        /// ped the matching native AI task.
        /// </summary>
        public void GuardCurrentPosition() { }
        public void FightAgainst(Ped target) { }
    }

    public sealed class Blip
    {
        static int count;
        readonly int id = ++count;
        bool removed, route;
        BlipSprite sprite;
        BlipColor color;

        internal Blip(string where)
        {
            Game.Show(this + " created " + where);
        }

        public bool ShowRoute
        {
            get { return route; }
            set { route = value; Show(value ? "route on" : "route off"); }
        }

        public BlipSprite Sprite
        {
            get { return sprite; }
            set { sprite = value; Show("sprite " + (int)value); }
        }

        public BlipColor Color
        {
            get { return color; }
            set { color = value; Show("colour " + value); }
        }

        public void Remove()
        {
            Show("removed");
            removed = true;
        }

        void Show(string change)
        {
            if (!removed) Game.Show(this + " " + change);
        }

        public override string ToString()
        {
            return "blip " + id;
        }
    }

    public struct Model
    {
        readonly int hash;

        public Model(int hash)
        {
            this.hash = hash;
        }

        public static implicit operator Model(int hash)
        {
            return new Model(hash);
        }

        public override string ToString()
        {
            return "0x" + hash.ToString("X8");
        }
    }

    public enum MarkerType { VerticalCylinder }
    public enum BlipSprite { }
    public enum BlipColor { Red, Green, Blue }
    public enum WeaponHash { AssaultRifle, AssaultShotgun, HeavySniper, APPistol, Minigun }
}

namespace GTA.Math
{
    public struct Vector3
    {
        public float X, Y, Z;

        public Vector3(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public static Vector3 Zero => new Vector3();

        public float DistanceTo(Vector3 position)
        {
            float x = position.X - X, y = position.Y - Y, z = position.Z - Z;
            return (float)System.Math.Sqrt(x * x + y * y + z * z);
        }

        public override string ToString()
        {
            return X + ", " + Y + ", " + Z;
        }
    }
}

namespace GTA.Native
{
    public enum Hash { IS_PLAYER_BEING_ARRESTED }

    public static class Function
    {
        /// <summary>Answers the one native the mods call, IS_PLAYER_BEING_ARRESTED, from the player's state.</summary>
        public static T Call<T>(Hash hash, params object[] arguments)
        {
            // The hash is ignored and the first argument must be a Player or the cast throws;
            // ScriptHookVDotNet runs the native named by the hash with the given arguments.
            return (T)(object)((Player)arguments[0]).IsBeingArrested;
        }
    }
}
