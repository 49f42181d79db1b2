/*
 * Turns keyboard state into thrust and fire commands for one game object on each update. The
 * constructor stores the shared key handler. Update casts the object to GameObject, then sets full
 * pressure on each existing engine mount while its key is held and zero otherwise, and does the
 * same for the first projector's firing flag. Every value is rewritten on each call, so releasing
 * a key stops that engine on the next update.
 */
using System;
using DraleTra.LightHouse.GameEngine.GameObjects;
using DraleTra.LightHouse.GameEngine;

namespace VectorSpace
{
    public class AWSDHandler : IExternalUpdater
    {
        KeyHandler keyHandler;

        public AWSDHandler(KeyHandler handler)
        {
            keyHandler = handler;
        }

        public void Update(SimpleObject sobj, TimeSpan ts)
        {
            GameObject gobj = (GameObject)sobj;
            // The count guards let objects with fewer than four engine mounts use this handler:
            // mount 0 answers D or Right, 1 answers A or Left, 2 answers S or Down, and 3 answers
            // W or Up.
            if (gobj.EngineMounts.Count >= 1)
            {
                if (keyHandler.IsKeyPressed(System.Windows.Input.Key.D) || keyHandler.IsKeyPressed(System.Windows.Input.Key.Right))
                    gobj.EngineMounts[0].Engine.AccelPressure = 1f;
                else
                    gobj.EngineMounts[0].Engine.AccelPressure = 0f;
            }
            if (gobj.EngineMounts.Count >= 2)
            {
                if (keyHandler.IsKeyPressed(System.Windows.Input.Key.A) || keyHandler.IsKeyPressed(System.Windows.Input.Key.Left))
                    gobj.EngineMounts[1].Engine.AccelPressure = 1f;
                else
                    gobj.EngineMounts[1].Engine.AccelPressure = 0f;
            }
            if (gobj.EngineMounts.Count >= 3)
            {
                if (keyHandler.IsKeyPressed(System.Windows.Input.Key.S) || keyHandler.IsKeyPressed(System.Windows.Input.Key.Down))
                    gobj.EngineMounts[2].Engine.AccelPressure = 1f;
                else
                    gobj.EngineMounts[2].Engine.AccelPressure = 0f;
            }
            if (gobj.EngineMounts.Count >= 4)
            {
                if (keyHandler.IsKeyPressed(System.Windows.Input.Key.W) || keyHandler.IsKeyPressed(System.Windows.Input.Key.Up))
                    gobj.EngineMounts[3].Engine.AccelPressure = 1f;
                else
                    gobj.EngineMounts[3].Engine.AccelPressure = 0f;
            }

            if (gobj.ProjectorMounts.Count >= 1)
            {
                if (keyHandler.IsKeyPressed(System.Windows.Input.Key.Space))
                    gobj.ProjectorMounts[0].Projector.Firing = true;
                else
                    gobj.ProjectorMounts[0].Projector.Firing = false;
            }
        }
    }
}
