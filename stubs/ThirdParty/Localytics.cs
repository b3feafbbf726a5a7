// Stand-in for Localytics (LocalyticsUnity, analytics service): logs what it is asked and keeps it.
using System.Collections.Generic;
using UnityEngine;

namespace LocalyticsUnity
{
    public static class Localytics
    {
        /// <summary>Event and screen names tagged so far, for a host or test to read.</summary>
        public static readonly List<string> TaggedEvents = new List<string>();
        public static readonly List<string> TaggedScreens = new List<string>();

        public static void TagEvent(string eventName, Dictionary<string, string> attributes = null, long customerValueIncrease = 0)
        {
            Debug.Log("Localytics event: " + eventName);
            TaggedEvents.Add(eventName);
        }

        public static void TagScreen(string screen)
        {
            Debug.Log("Localytics screen: " + screen);
            TaggedScreens.Add(screen);
        }
    }
}
