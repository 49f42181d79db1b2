using System;

namespace DraleTra.LightHouse.GameEngine.GameObjects
{
    public interface IExternalUpdater
    {
        //this update must be done after the simulation has been run.

        void Update(SimpleObject sobj, TimeSpan elapsed);
    }

    public enum StoryboardState
    {
        Stopped,
        Playing,
        Paused
    }
}
