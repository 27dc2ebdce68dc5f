// Stand-in for the AirConsole Unity plugin (NDream.AirConsole): the screen side of a game whose
// controllers are phones. Only the members the game scripts call, plus the outside calls a host
// program uses to play the phones' part: Join, Leave and Deliver, and PersistentJson to keep the
// per-UID persistent data in a file. Messages and broadcasts the game sends are printed as the
// line a phone would receive.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace NDream.AirConsole
{
    public class AirConsole : MonoBehaviour
    {
        public static AirConsole instance;

        /// <summary>Persistent data of every user: an object keyed by UID, each an object of key and value.</summary>
        public static JObject PersistentStore = new JObject();

        /// <summary>The persistent data as JSON text, for keeping it in a file.</summary>
        public static string PersistentJson
        {
            get { return PersistentStore.ToString(Formatting.Indented); }
            set { PersistentStore = string.IsNullOrWhiteSpace(value) ? new JObject() : JObject.Parse(value); }
        }

        public event Action<string> onReady;
        public event Action<int, JToken> onMessage;
        public event Action<int, JToken> onDeviceStateChange;
        public event Action<JToken> onPersistentDataLoaded;
        // The platform ending the session is not played here, so nothing raises this.
        public Action onGameEnd;
        public event Action onAdShow;
        public event Action<bool> onAdComplete;

        /// <summary>The join code passed with onReady.</summary>
        public string code = string.Empty;

        /// <summary>Each line a phone received, as printed.</summary>
        public readonly List<string> Sent = new List<string>();

        /// <summary>How long an ad plays, in seconds of game time.</summary>
        public float AdSeconds = 3f;

        /// <summary>Frames from ShowAd to the ad's start, which reaches the screen later as a message.</summary>
        private const int AdStartFrames = 3;

        /// <summary>The device ids counted as active players by the last SetActivePlayers.</summary>
        public List<int> ActivePlayerDeviceIds { get; private set; } = new List<int>();

        private class Device
        {
            public string Nickname;
            public string Uid;
            public bool Connected;
        }

        // Devices stay known after they leave, so a profile of a phone that left keeps its UID.
        private readonly Dictionary<int, Device> _devices = new Dictionary<int, Device>();
        private readonly List<List<string>> _pendingRequests = new List<List<string>>();
        private bool _ready;
        private bool _adPlaying;
        private int _adStartFrame = -1;
        private float _adEnd;

        private void Awake()
        {
            instance = this;
        }

        private void Start()
        {
            _ready = true;
            if (onReady != null)
                onReady(code);
        }

        private void Update()
        {
            // An ad starts AdStartFrames after ShowAd and ends AdSeconds after it starts; the
            // answers to persistent data requests arrive a frame after the call. Each answer is
            // taken off the queue before it is raised, so one whose handler throws is not raised again.
            if (_adPlaying && _adStartFrame >= 0 && Time.frameCount >= _adStartFrame)
            {
                _adStartFrame = -1;
                _adEnd = Time.time + AdSeconds;
                Console.WriteLine("AirConsole: ad shown");
                if (onAdShow != null)
                    onAdShow();
            }
            else if (_adPlaying && _adStartFrame < 0 && Time.time >= _adEnd)
            {
                _adPlaying = false;
                Console.WriteLine("AirConsole: ad finished");
                if (onAdComplete != null)
                    onAdComplete(true);
            }

            while (_pendingRequests.Count > 0)
            {
                List<string> uids = _pendingRequests[0];
                _pendingRequests.RemoveAt(0);
                JObject data = new JObject();
                foreach (string uid in uids.Where(u => u != null))
                    data[uid] = PersistentStore[uid] != null ? PersistentStore[uid].DeepClone() : new JObject();
                if (onPersistentDataLoaded != null)
                    onPersistentDataLoaded(data);
            }
        }

        public bool IsAirConsoleUnityPluginReady()
        {
            return _ready;
        }

        public void Message(int to, object data)
        {
            Print("[phone " + to + "] " + JsonConvert.SerializeObject(data));
        }

        public void Broadcast(object data)
        {
            Print("[all phones] " + JsonConvert.SerializeObject(data));
        }

        private void Print(string line)
        {
            Sent.Add(line);
            Console.WriteLine(line);
        }

        /// <summary>The connected controllers' device ids, lowest first.</summary>
        public List<int> GetControllerDeviceIds()
        {
            return _devices.Where(d => d.Value.Connected).Select(d => d.Key).OrderBy(id => id).ToList();
        }

        /// <summary>Makes the first max connected controllers the active players.</summary>
        public void SetActivePlayers(int max)
        {
            ActivePlayerDeviceIds = GetControllerDeviceIds().Take(Math.Max(0, max)).ToList();
        }

        public string GetUID(int device_id)
        {
            Device device;
            return _devices.TryGetValue(device_id, out device) ? device.Uid : null;
        }

        public string GetNickname(int device_id)
        {
            Device device;
            return _devices.TryGetValue(device_id, out device) ? device.Nickname : null;
        }

        public void StorePersistentData(string key, JToken value, string uid)
        {
            if (uid == null)
                return;
            if (!(PersistentStore[uid] is JObject))
                PersistentStore[uid] = new JObject();
            PersistentStore[uid][key] = value == null ? JValue.CreateNull() : value.DeepClone();
        }

        /// <summary>Asks for the stored data of the given UIDs; onPersistentDataLoaded answers on the next frame with an object keyed by UID.</summary>
        public void RequestPersistentData(List<string> uids)
        {
            _pendingRequests.Add(new List<string>(uids));
        }

        /// <summary>Plays an ad: onAdShow AdStartFrames later, onAdComplete once it has played AdSeconds. A call while one is due or plays is ignored.</summary>
        public void ShowAd()
        {
            if (_adPlaying)
                return;
            _adPlaying = true;
            _adStartFrame = Time.frameCount + AdStartFrames;
        }

        /// <summary>Outside call: a phone connects. The UID is the phone's user; by default it follows the nickname, so the same player keeps their data. False if the id is taken or not a controller id (1 and up).</summary>
        public bool Join(int device_id, string nickname, string uid = null)
        {
            Device device;
            if (device_id < 1 || (_devices.TryGetValue(device_id, out device) && device.Connected))
                return false;
            device = new Device { Nickname = nickname, Uid = uid ?? "uid-" + nickname, Connected = true };
            _devices[device_id] = device;
            if (onDeviceStateChange != null)
                onDeviceStateChange(device_id, new JObject { { "uid", device.Uid }, { "nickname", device.Nickname } });
            return true;
        }

        /// <summary>Outside call: a phone disconnects. False if it was not connected.</summary>
        public bool Leave(int device_id)
        {
            Device device;
            if (!_devices.TryGetValue(device_id, out device) || !device.Connected)
                return false;
            device.Connected = false;
            if (onDeviceStateChange != null)
                onDeviceStateChange(device_id, null);
            return true;
        }

        /// <summary>Outside call: a connected phone sends a JSON message. False if the phone is not connected or the JSON does not parse.</summary>
        public bool Deliver(int device_id, string json)
        {
            Device device;
            if (!_devices.TryGetValue(device_id, out device) || !device.Connected)
                return false;
            JToken data;
            try
            {
                data = JToken.Parse(json);
            }
            catch (JsonReaderException)
            {
                return false;
            }
            if (onMessage != null)
                onMessage(device_id, data);
            return true;
        }
    }
}
