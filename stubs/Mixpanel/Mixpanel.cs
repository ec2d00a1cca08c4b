// Stand-in for the Mixpanel analytics SDK (namespace mixpanel: Mixpanel, Value), a stand-in written
// from the callers in src/ and Mixpanel's public docs. Each call writes the event with its values to
// the log, and that is all.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace mixpanel
{
    public static class Mixpanel
    {
        public static readonly People people = new People();

        public static void Track(string eventName)
        {
            Debug.Log("Mixpanel: Track " + eventName);
        }

        public static void Track(string eventName, Value properties)
        {
            Debug.Log("Mixpanel: Track " + eventName + " " + properties);
        }

        public static void Register(string key, Value value)
        {
            Debug.Log("Mixpanel: Register " + key + " " + value);
        }

        public static void Unregister(string key)
        {
            Debug.Log("Mixpanel: Unregister " + key);
        }

        public class People
        {
            public void Set(string property, Value to)
            {
                Debug.Log("Mixpanel: people.Set " + property + " " + to);
            }

            public void Set(Value properties)
            {
                Debug.Log("Mixpanel: people.Set " + properties);
            }
        }
    }

    /// <summary>
    /// A string, number or bool, or (made with new Value() and filled by key) a set of named values.
    /// ToString writes it JSON-like: {"Level": 2, "Score": 10}.
    /// </summary>
    public class Value
    {
        readonly object scalar;
        readonly Dictionary<string, Value> fields = new Dictionary<string, Value>();

        public Value()
        {
        }

        Value(object scalar)
        {
            this.scalar = scalar;
        }

        public Value this[string key]
        {
            set { fields[key] = value; }
        }

        public static implicit operator Value(string value) => new Value(value);
        public static implicit operator Value(int value) => new Value(value);
        public static implicit operator Value(double value) => new Value(value);
        public static implicit operator Value(bool value) => new Value(value);

        public override string ToString()
        {
            switch (scalar)
            {
                case null:
                    var parts = new List<string>();
                    foreach (var field in fields)
                    {
                        parts.Add("\"" + field.Key + "\": " + field.Value);
                    }
                    return "{" + string.Join(", ", parts) + "}";
                case string text:
                    return "\"" + text + "\"";
                case bool flag:
                    return flag ? "true" : "false";
                default:
                    return string.Format(CultureInfo.InvariantCulture, "{0}", scalar);
            }
        }
    }
}
