// Stand-in for I2 Localization (I2.Loc): the translation data is missing art, so a term is shown as itself.
using UnityEngine;
using UnityEngine.UI;

namespace I2.Loc
{
    public class Localize : MonoBehaviour
    {
        public string mTerm = string.Empty;
        public string mTermSecondary = string.Empty;

        // Writes the term itself into the Text it sits on (a Localize always localizes a Text).
        public void SetTerm(string primary, string secondary = null)
        {
            if (!string.IsNullOrEmpty(primary)) mTerm = primary;
            if (!string.IsNullOrEmpty(secondary)) mTermSecondary = secondary;
            var text = GetComponent<Text>() ?? gameObject.AddComponent<Text>();
            text.text = mTerm;
        }

        public void GetFinalTerms(out string primaryTerm, out string secondaryTerm)
        {
            primaryTerm = mTerm;
            secondaryTerm = mTermSecondary;
        }
    }

    public static class LocalizationManager
    {
        private static readonly string[] Languages =
        {
            "Chinese (Simplified)", "English", "Japanese", "Chinese (Traditional)", "Korean", "Italian", "Russian", "Thai", "French"
        };

        public static string CurrentLanguage { get; set; } = Languages[0];

        public static bool HasLanguage(string language)
        {
            return System.Array.IndexOf(Languages, language) >= 0;
        }

        // Host/test-facing: back to the first language, for EngineLoop.Reset.
        public static void Reset()
        {
            CurrentLanguage = Languages[0];
        }
    }
}
