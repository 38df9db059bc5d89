// Stand-in for the Mixpanel SDK (namespace mixpanel): Mixpanel.Track, Mixpanel.people.TrackCharge and the Value
// property bag. It logs what it is sent and keeps each call, as "name {key=value, ...}", in TrackedEvents.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace mixpanel
{
    public class Value
    {
        private readonly Dictionary<string, string> properties = new Dictionary<string, string>();

        public string this[string key]
        {
            get { return properties[key]; }
            set { properties[key] = value; }
        }

        public override string ToString() => "{" + string.Join(", ", properties.Select(p => p.Key + "=" + p.Value)) + "}";
    }

    public static class Mixpanel
    {
        public class People
        {
            public void TrackCharge(double amount, Value properties) => Add("charge " + amount + " " + properties);
        }

        public static readonly List<string> TrackedEvents = new List<string>();

        public static readonly People people = new People();

        public static void Track(string eventName) => Add(eventName);

        public static void Track(string eventName, Value properties) => Add(eventName + " " + properties);

        private static void Add(string entry)
        {
            Debug.Log("Mixpanel: " + entry);
            TrackedEvents.Add(entry);
        }
    }
}
