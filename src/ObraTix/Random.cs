/*
 * Lazily creates one shared System.Random, seeded from the current file time, a draw from a
 * throwaway System.Random and the file time captured at type initialization, and serves every int
 * draw from that one instance.
 */
using System;

namespace ObraTix
{
    internal class Random
    {
        static System.Random rand = null;
        static long t1 = DateTime.Now.ToFileTimeUtc();

        internal static int Range(int min, int max)
        {
            // The int casts keep the low 32 bits of the file times, and the unchecked sum may
            // wrap.
            if (rand == null)
                rand = new System.Random((int)DateTime.Now.ToFileTimeUtc() + new System.Random().Next() + (int)t1);

            return rand.Next(min, max);
        }
        
        internal static int Next()
        {
            if (rand == null)
                rand = new System.Random((int)DateTime.Now.ToFileTimeUtc() + new System.Random().Next() + (int)t1);

            return rand.Next();
        }
    }
}
