/*
 * Builds a NativeUI menu that F9 opens and closes, listing the Lifeinvader Heist item only when
 * its mod file was found at startup. The constructor hooks key and tick events, and each tick
 * drives the menu pool. Choosing the item sets the public static flag lifeen, then clears it after
 * Wait(100).
 */
using GTA;
using GTA.Native;
using NativeUI;
using System;
using System.Windows.Forms;

namespace The_Gardevia_Menu
{
    public class Gardevia_Menu : Script
    {

               public static  MenuPool modmenupool;
        public static UIMenu modmenu;








        public Gardevia_Menu()
        {
            modmenupool = new MenuPool();
            KeyUp += activatemenu;
            Tick += Menutick;
            UI.Notify("Thank you for downloading my mods! ~ Mireren");
            UI.Notify("Press F9 to Open Gardevia Menu");
            // The path is relative to the working directory and is checked only once here, so a
            // file added later shows up only after the script reloads.
            if (System.IO.File.Exists(@".\scripts\The Lifeinvader Heist.rugzmod") == true)
            {

                lifeinstalled = true;


            }



            
        }
        
        
        public void Menutick(object sender, EventArgs e)
        {
            


            // Without this call, no menu in the pool is drawn or reacts to input.
            modmenupool.ProcessMenus();
           
        }
        
        
        public void activatemenu(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F9)
            { 
                // On the first press moden is false, so the || short-circuits before it reads
                // Visible on a modmenu that is still null.
                if (!moden || !modmenu.Visible)
                {

                    moden = true;

                    // Each opening builds a new menu and adds it to the pool; closing clears moden
                    // and hides the open menu, and earlier menus stay hidden in the pool. A menu
                    // closed in game leaves moden set, so the next F9 opens a new one.
                    StartUpMenu();
                }

                else
                {
                    moden = false;
                    modmenu.Visible = false;
                }
            
            }
        }



  
       
 public void StartUpMenu()
        {
 

                if (moden)
            {
                
                modmenu = new UIMenu("Mod Menu ", "Manage scripts created by Mireren Here!");
                var Lifein = new UIMenuItem("Life Invader Heist Mod", "Hack the Life Invader Office For Mireren!");
                modmenupool.Add(modmenu);
                if (lifeinstalled == true)
                {

                    modmenu.AddItem(Lifein);
                }
                // This runs after items are added, so the index fits the list, which is empty when
                // the mod file was absent.
                modmenu.RefreshIndex();
                modmenu.Visible = true;
                modmenu.OnItemSelect += delegate(UIMenu sender, UIMenuItem item, int index)
                    {

 
                        // This compares references, so it matches only the item created in this
                        // same build.
                        if (item == Lifein)
                        {
                            lifeen = true;
                            Wait(100);
                            lifeen = false;


                        }


                        };

            }
        }


        public static bool moden = false;
        public static bool lifeinstalled = false;
        public static bool lifeen = false; 
    }
}
