/*
 * Holds the default handler priority, 1000, used by the Signal and SignalX Add methods.
 */
using DORLABEX.Logging;
using UnityEngine;

namespace DORLABEX.EventDispacher
{
    public class SignalSetting
    {
        public const int DEFAULT_PRIORITY = 1000;
        public readonly bool NO_RECEIVERS_WARNING;
        public bool safeMode;
    }
}
