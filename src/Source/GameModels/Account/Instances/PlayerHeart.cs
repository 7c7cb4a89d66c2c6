/*
 * Holds a player's heart amount and capacity in a PlayerHeartMessage through SetProperty indices 0
 * and 1. RefillStartTime is a plain field outside the message. Player reads Message to attach
 * these values to its own serialized message.
 */
using Gravity.IxvoVia;
using System;

namespace Gravity.IxvoVia
{
    public class PlayerHeart : MarkableObject
    {
        PlayerHeartMessage message;
        public DateTime RefillStartTime;

        internal PlayerHeartMessage Message { get { return message; } }

        public PlayerHeart()
        {
           message = new PlayerHeartMessage(); 
        }

        public int Amount
        {
            get { return message.Amount;  }
            set { SetProperty(message.Amount, value, (x) => message.Amount = x, 0); }
        }

        public int Capacity
        {
            get { return message.Capacity; }
            set { SetProperty(message.Capacity, value, (x) => message.Capacity = x, 1); }
        }
    }
}
