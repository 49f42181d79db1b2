/*
 * Contract for anything that can report a focus point.
 */
using System.Windows;

namespace DraleTra.LightHouse.GameEngine.Cameras
{
    public interface IFocus
    {
        Point GetFocus();
    }
}
