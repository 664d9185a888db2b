/*
 * Checks that the device's system language picks the localized texts: German gives German, and
 * Japanese, which is not mapped, falls back to English. Every LString constant must have a
 * non-empty text, and an unknown key must give an empty string.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class TextsTests : TestWorld
    {
        [Theory]
        [InlineData(SystemLanguage.Japanese, "en", "Not enough credits")] // not mapped: English
        [InlineData(SystemLanguage.German, "de", "Nicht genug Credits")]
        public void TheSystemLanguagePicksTheTextsOfLStrings(SystemLanguage device, string language, string notEnoughCredits)
        {
            EngineHost.systemLanguage = device;
            // init receives the name of the language that GetApplicationSystemLanguage derives
            // from EngineHost.systemLanguage.
            LocalizationManager.i.init(LocalizationManager.GetApplicationSystemLanguage().ToString());

            Assert.Equal(language, LocalizationManager.i.GetCurrentLanguage());
            Assert.Equal(notEnoughCredits, LocalizationManager.i.GetText(LString.NOT_ENOUGHT_CREDITS));
            Assert.Contains("[x]", LocalizationManager.i.GetText(LString.NOTIF_TITLE_1));
            Assert.Equal("", LocalizationManager.i.GetText("NO_SUCH_TEXT"));
            foreach (FieldInfo id in typeof(LString).GetFields())
                Assert.False(string.IsNullOrEmpty(LocalizationManager.i.GetText((string)id.GetValue(null))));
        }
    }
}
