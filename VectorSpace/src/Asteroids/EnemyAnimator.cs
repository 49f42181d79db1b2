/*
 * Runs the shared spaceship animation on every update and starts the sprite's "EyeMove" storyboard
 * once, on the first update seen by this animator instance.
 */
using System;
using DraleTra.LightHouse.GameEngine.GameObjects;

namespace VectorSpace.Asteroids 
{
    public class EnemyAnimator 
    {
        bool m_firstRun = true;
        public void Update(SimpleObject sobj, TimeSpan ts) 
        {
            SpaceShipAnimator.Update(sobj, ts);
            if (m_firstRun) 
            {
                sobj.Sprite.StartStoryboard("EyeMove");
                m_firstRun = false;
            }
        }

    }
}
