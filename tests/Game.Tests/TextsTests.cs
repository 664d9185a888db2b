using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class TextsTests : TestWorld
    {
        [Fact]
        public void TheSystemLanguagePicksTheTextsOfLStrings()
        {
            EngineHost.systemLanguage = SystemLanguage.Japanese; // not mapped: English
            LocalizationManager.i.init(LocalizationManager.GetApplicationSystemLanguage().ToString());

            Assert.Equal("en", LocalizationManager.i.GetCurrentLanguage());
            Assert.Equal("Not enough credits", LocalizationManager.i.GetText(LString.NOT_ENOUGHT_CREDITS));
            Assert.Contains("[x]", LocalizationManager.i.GetText(LString.NOTIF_TITLE_1));
            Assert.Equal("", LocalizationManager.i.GetText("NO_SUCH_TEXT"));
            foreach (FieldInfo id in typeof(LString).GetFields())
                Assert.NotEqual("", LocalizationManager.i.GetText((string)id.GetValue(null)));
        }
    }
}
