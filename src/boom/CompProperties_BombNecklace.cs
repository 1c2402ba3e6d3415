/*
 * Holds the def values for the collar comp and ties the comp class to its def.
 */
using Verse;

namespace Boom
{
    public class CompProperties_BombNecklace : CompProperties
    {
        public int startingTicksToReset = 3200;

        public float minDrawSize = 1.2f;

        public float maxDrawSize = 1.55f;

        /// <summary>
        /// Binding compClass makes any def using these properties create a CompBombNecklace.
        /// </summary>
        public CompProperties_BombNecklace()
        {
            compClass = typeof(CompBombNecklace);
        }
    }
}
