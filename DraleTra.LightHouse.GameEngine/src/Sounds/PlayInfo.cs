using System.Linq;
using System.Windows;
using FarseerGames.FarseerPhysics.Mathematics;

namespace DraleTra.LightHouse.GameEngine.Sounds
{
    public class PlayInfo
    {
        //the purpose of this class is to provide information about where a sound was played (e.g. balance and volume)
        //the balance and volume information about where a sound was played is typically used to place an object relative to the player

        public PlayInfo(double volume, double balance)
        {
            Volume = volume;
            Balance = balance;
        }

        //volume of the sound at it's origin location
        public double Volume { get; private set; }

        //the overall balance of the sound from left-to-right (negative means left, positive means right, can be -1 to 1)
        public double Balance { get; private set; }
    }
}
