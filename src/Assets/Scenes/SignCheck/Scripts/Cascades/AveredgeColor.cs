/*
 * Pairs an RGB color with a Mutex; the class never locks it itself.
 */
using System.Threading;

namespace Assets.Scenes.SignCheck.Scripts.Cascades
{
    public class AveredgeColor
    {

        public Mutex AvColorMutex = new Mutex();
        public RGB AvColor;
    }
}
