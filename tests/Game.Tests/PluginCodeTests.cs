/*
 * Checks two small helpers: ColorUtils must give six hex digits for a colour, and DataHolder's
 * print must write its notifications in the order they were added.
 */
using UnityEngine;
using Velnotia.Notifications;
using Xunit;

namespace Game.Tests
{
    public class PluginCodeTests
    {
        [Fact]
        public void ColorUtilsGivesSixHexDigits()
        {
            // The test expects channels 1, 0.5 and 0 to come out as FF, 7F (127 of 255) and 00.
            Assert.Equal("FF7F00", ColorUtils.ToHtmlStringRGB(new Color(1f, 0.5f, 0f)));
        }

        [Fact]
        public void DataHolderPrintsEachNotificationInOrder()
        {
            DataHolder holder = new DataHolder();
            holder.notifications.Add(new NotificationInstance { id = 1, title = "first" });
            holder.notifications.Add(new NotificationInstance { id = 2, title = "second" });
            string text = TestWorld.Printed(holder.print);
            Assert.True(text.IndexOf("first") >= 0 && text.IndexOf("first") < text.IndexOf("second"), text);
        }
    }
}
