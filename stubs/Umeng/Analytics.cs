// Stand-in for the mobile analytics SDK the game reports its events to (namespace Umeng).
// Nothing is sent anywhere: each call is recorded in Analytics.Events and printed as one line
// to standard error.
using System;
using System.Collections.Generic;

namespace Umeng
{
    public class Analytics
    {
        /// <summary>Every call so far, in order: "start appKey channelId", "eventId" or "eventId label".</summary>
        public static List<string> Events = new List<string>();

        public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
        {
            Record("start " + appKey + " " + channelId);
        }

        public static void Event(string eventId)
        {
            Record(eventId);
        }

        public static void Event(string eventId, string label)
        {
            Record(eventId + " " + label);
        }

        static void Record(string line)
        {
            Events.Add(line);
            Console.Error.WriteLine("[Analytics] " + line);
        }
    }
}
