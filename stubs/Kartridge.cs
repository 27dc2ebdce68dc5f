// Stand-in for Kartridge's native API bindings (namespace Kongregate): KartridgeBindings and the
// MonoPInvokeCallback attribute, with only the members the game scripts call. The API is
// initialised, updated each frame and shut down; the first update after initialising signs in and
// sends the auth_token event once. Stats submitted are recorded in KartridgeBindings.Log and
// printed as one line.
using System;
using System.Collections.Generic;

namespace Kongregate
{
    [AttributeUsage(AttributeTargets.Method)]
    public class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type)
        {
            Type = type;
        }

        public Type Type { get; private set; }
    }

    public static class KartridgeBindings
    {
        public delegate void KongregateEventListener(string name, string payload);

        /// <summary>Each line printed for what the API received.</summary>
        public static readonly List<string> Log = new List<string>();

        public static bool Initialized { get; private set; }
        public static int Updates { get; private set; }
        public static int Shutdowns { get; private set; }
        public static int SignIns { get; private set; }

        private static KongregateEventListener _listener;
        private static bool _signedIn;

        private static void Print(string line)
        {
            Log.Add(line);
            Console.WriteLine(line);
        }

        /// <summary>False: the game runs as if launched by the Kartridge client, so no relaunch is needed.</summary>
        public static bool KongregateAPI_RestartWithKartridgeIfNeeded(uint gameId)
        {
            return false;
        }

        public static bool KongregateAPI_Initialize(string settings)
        {
            Initialized = true;
            _signedIn = false;
            Print("Kartridge: initialised");
            return true;
        }

        public static void KongregateAPI_SetEventListener(KongregateEventListener listener)
        {
            _listener = listener;
        }

        /// <summary>Counts the update; the first one after initialising signs in and sends auth_token.</summary>
        public static void KongregateAPI_Update()
        {
            if (!Initialized)
                return;
            Updates++;
            if (!_signedIn)
            {
                _signedIn = true;
                SignIns++;
                Print("Kartridge: signed in");
                if (_listener != null)
                    _listener("auth_token", "{\"token\":\"token-" + SignIns + "\"}");
            }
        }

        public static void KongregateAPI_Shutdown()
        {
            if (!Initialized)
                return;
            Initialized = false;
            Shutdowns++;
            Print("Kartridge: shut down");
        }

        public static void KongregateStats_Submit(string statName, long value)
        {
            Print(Initialized ? "Kartridge: stat " + statName + " submitted " + value : "Kartridge: stat " + statName + " " + value + " not sent, not initialised");
        }
    }
}
