/*
 * No-op utility: clipboard writes are dropped, reads call back immediately with an empty string,
 * and the channel is "Test".
 */
using System;

namespace Gravity.Platform
{
    public class DummyUtility : ISystemUtility
    {
        public void SetClipboard(string text)
        {
            return;
        }

        public void GetClipboard(Action<string> callback)
        {
            callback(string.Empty);
        }

        public string GetChannelID()
        {
            return "Test";
        }
    }

}
