/*
 * Keeps a ship sprite's engine animations in step with its engines on each update. For each engine
 * producing nonzero force, it stops the matching Off storyboard and starts the On one; when the
 * force is zero, it does the reverse.
 */
using System;
using DraleTra.LightHouse.GameEngine.GameObjects;

namespace VectorSpace.Asteroids
{
    public class SpaceShipAnimator
    {
        public static void Update(SimpleObject sobj, TimeSpan ts)
        {
            GameObject gameobject = (GameObject)sobj;
            // Mounts 0 and 1 are read without a count check, so the object must have at least two
            // engine mounts. Mount 0 drives the Left storyboards, mount 1 the Right ones, and an
            // optional third mount the Mid ones.
            if (gameobject.EngineMounts[0].Engine.CurrentForce != 0f)
            {
                gameobject.Sprite.StopStoryboard("LeftEngineOff");
                gameobject.Sprite.StartStoryboard("LeftEngineOn");
            }
            else
            {
                gameobject.Sprite.StopStoryboard("LeftEngineOn");
                gameobject.Sprite.StartStoryboard("LeftEngineOff");
            }

            if (gameobject.EngineMounts[1].Engine.CurrentForce != 0f)
            {
                gameobject.Sprite.StopStoryboard("RightEngineOff");
                gameobject.Sprite.StartStoryboard("RightEngineOn");
            }
            else
            {
                gameobject.Sprite.StopStoryboard("RightEngineOn");
                gameobject.Sprite.StartStoryboard("RightEngineOff");
            }

            if (gameobject.EngineMounts.Count >= 3)
            {
                if (gameobject.EngineMounts[2].Engine.CurrentForce != 0f)
                {
                    gameobject.Sprite.StopStoryboard("MidEngineOff");
                    gameobject.Sprite.StartStoryboard("MidEngineOn");
                }
                else
                {
                    gameobject.Sprite.StopStoryboard("MidEngineOn");
                    gameobject.Sprite.StartStoryboard("MidEngineOff");
                }
            }
        }
    }
}
