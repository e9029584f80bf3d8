/*
 * Looks up the translation of a term through I2.Loc.LocalizationManager, returning a settable
 * fallback string when the term is null or has no translation.
 */
using System;

namespace DORLABEX.Lan
{
    public class Language
    {
        private static string FALLBACK = string.Empty;

        public static void SetFallbackLoc(string value)
        {
            FALLBACK = value;
        }

        /// <summary>
        /// The term is trimmed before lookup, so " Title " and "Title" resolve alike. Until
        /// SetFallbackLoc is called, a miss yields an empty string.
        /// </summary>
        public static string Translate(string term)
        {
            if(term != null)
            {
                string.Intern(term);
                if(I2.Loc.LocalizationManager.TryGetTranslation(term.Trim(), out string translation, true, 0, true, false, null, null))
                {
                    return translation;
                }
            } 
            return FALLBACK;
        }

        public static Boolean Exists(string term)
        {
            // Unlike Translate, the term is passed on untrimmed.
            return I2.Loc.LocalizationManager.GetTranslation(term, true, 0, true, false, null, null) != null;
        }
    }
}
