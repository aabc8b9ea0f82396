// A small working replacement for the NativeUI menu library, which no registry serves: only the
// members that the Gardevia menu calls. A menu is drawn by printing it when it is shown or changes.
using System.Collections.Generic;
using System.Windows.Forms;
using GTA;

namespace NativeUI
{
    public delegate void ItemSelectEvent(UIMenu sender, UIMenuItem selectedItem, int index);

    public class UIMenuItem
    {
        public UIMenuItem(string text, string description)
        {
            Text = text;
            Description = description;
        }

        public string Text { get; }
        public string Description { get; }
    }

    public class UIMenu
    {
        readonly string title, subtitle;
        readonly List<UIMenuItem> items = new List<UIMenuItem>();
        int index;
        bool visible;

        public UIMenu(string title, string subtitle)
        {
            this.title = title;
            this.subtitle = subtitle;
        }

        public event ItemSelectEvent OnItemSelect;

        public bool Visible
        {
            get { return visible; }
            set
            {
                if (visible == value) return;
                visible = value;
                if (visible) Draw();
                else Game.Show("menu hidden: " + title);
            }
        }

        public void AddItem(UIMenuItem item)
        {
            items.Add(item);
        }

        public void RefreshIndex()
        {
            index = 0;
        }

        /// <summary>Up and Down move the highlight, Enter selects the highlighted item, Back closes the menu.</summary>
        internal void Process(Keys key)
        {
            if (key == Keys.Back) Visible = false;
            else if (items.Count == 0) return;
            else if (key == Keys.Enter) OnItemSelect?.Invoke(this, items[index], index);
            else if (key == Keys.Up || key == Keys.Down)
            {
                index = (index + (key == Keys.Up ? items.Count - 1 : 1)) % items.Count;
                Draw();
            }
        }

        void Draw()
        {
            Game.Show("menu shown: " + title + " - " + subtitle);
            for (int i = 0; i < items.Count; i++)
                Game.Show("menu item: " + (i == index ? "> " : "  ") + items[i].Text + " - " + items[i].Description);
        }
    }

    public class MenuPool
    {
        readonly List<UIMenu> menus = new List<UIMenu>();

        public void Add(UIMenu menu)
        {
            menus.Add(menu);
        }

        /// <summary>Called every tick: each visible menu works on the keys of this frame.</summary>
        public void ProcessMenus()
        {
            foreach (var key in Game.KeysThisFrame)
                foreach (var menu in menus.ToArray())
                    if (menu.Visible) menu.Process(key);
        }
    }
}
