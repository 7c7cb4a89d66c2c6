/*
 * Groups a Player, an Inventory, a State and a Version as public fields of one plain container
 * with no behavior.
 */
using System;
using Lidgren.Network;

namespace Gravity.IxvoVia
{
    public class NewUserData
    {
        public Player player;
        public Inventory inventory;
        public State state;
        public Version version;
    }
}
