/*
 * Keeps named sounds in a dictionary and plays, stops and sets volume on them by name. Every
 * playback volume is multiplied by a global volume. The positional overloads derive volume and
 * stereo balance from the distance and direction between a listener and a sound origin.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using FarseerGames.FarseerPhysics.Mathematics;
using System.Resources;

namespace DraleTra.LightHouse.GameEngine.Sounds
{
    public class SoundManager
    {
        public Dictionary<string, BaseSound> Sounds;
        
        private List<string> loopedElements;

        private UIElementCollection collection;

        private double globalVolume;

        public SoundManager()
        {
            this.Sounds = new Dictionary<string, BaseSound>();            
            loopedElements = new List<string>();
            globalVolume = 1;
        }

        #region Managing Sounds

        public UIElementCollection CollectionToAddTo
        {
            get
            {
                return collection;
            }
            set
            {
                collection = value;
            }
        }

        /// <summary>
        /// A duplicate or null name makes Dictionary.Add throw; the exception is swallowed, so the
        /// first sound under a name is kept and the call does nothing.
        /// </summary>
        public void AddSound(string name, BaseSound sound)
        {
            try
            {
                this.Sounds.Add(name, sound);
            }
            catch (Exception)
            {
            }
        }

        public void AddBufferedSound(string name, string uri, int buffers)
        {
            AddSound(name, new BufferedSound(uri, buffers));
        }

        public void AddLoopedSound(string name, string uri)
        {
            AddSound(name, new LoopedSound(uri));
        }

        public void AddLoopedSound(string name, string uri, TimeSpan start, TimeSpan end)
        {
            AddSound(name, new LoopedSound(uri, start, end));
        }

        public void SetVolume(double newVolume)
        {
            // Each sound receives the difference from the previous global volume, not the new
            // value; going from 1 to 0.6 passes -0.4 to each sound.
            double change = newVolume - globalVolume;
            globalVolume = newVolume;
            foreach (BaseSound s in Sounds.Values)
            {
                s.VolumeChange(change);
            }
        }

        #endregion

        #region Playing Sounds

        public void PlaySound(string name, double volume)
        {
            PlaySound(name, volume, 0); 
        }

        public MediaElement PlaySound(string name, double volume, double balance)
        {
            // An unknown name plays nothing and returns null.
            if (this.Sounds.ContainsKey(name))
                return this.Sounds[name].PlaySound(volume * globalVolume, balance);

            return null;
        }

        /// <summary>
        /// Behaves as the next overload with a maximum volume of 1; a sound at or beyond
        /// maxDistance is not played.
        /// </summary>
        public void PlaySound(string name, Vector2 listener, Vector2 origin, double maxDistance, double minVolume)
        {
            float distance = Calculator.DistanceBetweenPointAndPoint(listener, origin);
            if (distance < maxDistance)
                PlaySound(name, listener, origin, maxDistance, minVolume, 1.0);
        }

        public void PlaySound(string name, Vector2 listener, Vector2 origin, double maxDistance, double minVolume, double maxVolume)
        {
            float distance = Calculator.DistanceBetweenPointAndPoint(listener, origin);
            if (distance < maxDistance)
            {
                // Volume falls linearly from maxVolume at the listener to minVolume at
                // maxDistance. Balance is the sine of the direction scaled by the distance ratio,
                // so a sound at the listener gets balance 0. For example, maxDistance 100,
                // distance 50, min 0.2 and max 1 give ratio 0.5 and volume 0.6.
                double sine = Math.Sin(Calculator.VectorToRadians(origin - listener));
                double distanceRatio = distance / maxDistance;
                double newBalance = sine * distanceRatio;
                double newVolume = minVolume + ((1 - distanceRatio) * (maxVolume - minVolume));
                PlaySound(name, newVolume, newBalance); 
            }
        }

        public void StopSound(string name)
        {
            // Unlike PlaySound, an unknown name throws KeyNotFoundException from the indexer.
            Sounds[name].StopSound();
        }

        public void StopAll()
        {
            foreach (BaseSound s in Sounds.Values)
            {
                s.StopSound();
            }
        }

        public void StopAllExcept(string exceptionName)
        {
            foreach (string key in Sounds.Keys)
            {
                if (key != exceptionName)
                    Sounds[key].StopSound();
            }
        }

        #endregion
    }
}
