using System.Collections.Generic;
using QBFC8Lib;

namespace TorraLix.Qb
{
    /// <summary>
    /// Represents the QuickBooks menu that the menu items are added to, and the items.
    /// </summary>
    public sealed class QbMenuItemsCollection
    {
        private ENAddToMenu addToMenu;

        private List<QbMenuItem> menuItems = new List<QbMenuItem>();

        /// <summary>
        /// Gets or sets the QuickBooks menu that the menu items are added to.
        /// </summary>
        public ENAddToMenu AddToMenu
        {
            get { return this.addToMenu; }
            set { this.addToMenu = value; }
        }

        /// <summary>
        /// Gets the menu items.
        /// </summary>
        public List<QbMenuItem> MenuItems
        {
            get { return this.menuItems; }
        }
    }
}
