// Stand-in for I2 Localization (I2.Loc): LocalizationManager with no translation sources loaded, so every lookup finds nothing.
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        public static bool TryGetTranslation(string Term, out string Translation, bool FixForRTL, int maxLineLengthForRTL, bool ignoreRTLnumbers, bool applyParameters, GameObject localParametersRoot, string overrideLanguage)
        {
            Translation = null;
            return false;
        }

        public static string GetTranslation(string Term, bool FixForRTL, int maxLineLengthForRTL, bool ignoreRTLnumbers, bool applyParameters, GameObject localParametersRoot, string overrideLanguage)
        {
            return TryGetTranslation(Term, out string translation, FixForRTL, maxLineLengthForRTL, ignoreRTLnumbers, applyParameters, localParametersRoot, overrideLanguage) ? translation : null;
        }
    }
}
