// Stand-in for UTNotifications (the plugin that registers the device with the push services and
// delivers push and local notifications): there is no push service here. Initialize registers at
// once with the id "standin-" + the device id. It keeps the badge and the enabled state (enabled at
// first). While enabled it reads, each frame, the file named by the environment variable
// EVE_NOTIFICATIONS (default: notifications.txt in the app's data folder, EVE_DATA): each line one
// notification, "title|text" followed by optional "|key=value" user data (e.g.
// |reference_component=100|users=["map"]); the file is taken away and its notifications are
// delivered together, each raising the badge.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace UTNotifications
{
    public class ReceivedNotification
    {
        public int id;
        public string title;
        public string text;
        public int badgeNumber;
        public IDictionary<string, string> userData;
    }

    public class Manager : MonoBehaviour
    {
        private static Manager _instance;

        private bool _initialized;
        private bool _enabled = true;
        private int _badge;
        private int _nextId;

        public event Action<string, string> OnSendRegistrationId;
        public event Action<ReceivedNotification> OnNotificationClicked;
        public event Action<IList<ReceivedNotification>> OnNotificationsReceived;

        public static Manager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new GameObject("UTNotificationsManager").AddComponent<Manager>();
                }
                return _instance;
            }
        }

        public bool Initialize(bool willHandleReceivedNotifications, int startId = 0, bool incrementalId = false)
        {
            _initialized = true;
            _nextId = startId;
            if (OnSendRegistrationId != null)
            {
                OnSendRegistrationId("standin", "standin-" + SystemInfo.deviceUniqueIdentifier);
            }
            return true;
        }

        public bool NotificationsEnabled() { return _enabled; }
        public void SetNotificationsEnabled(bool enabled) { _enabled = enabled; }

        public void SetBadge(int badge)
        {
            _badge = badge;
            Debug.Log("UTNotifications stand-in: badge " + badge);
        }

        // nothing is shown outside the app here
        public void CancelAllNotifications() { }

        private void Update()
        {
            if (!_initialized || !_enabled)
            {
                return;
            }
            string file = Environment.GetEnvironmentVariable("EVE_NOTIFICATIONS");
            if (string.IsNullOrEmpty(file))
            {
                file = Path.Combine(Application.persistentDataPath, "notifications.txt");
            }
            if (!File.Exists(file))
            {
                return;
            }
            string taken = file + ".taken";
            string[] lines;
            try
            {
                File.Move(file, taken, true);
                lines = File.ReadAllLines(taken);
                File.Delete(taken);
            }
            catch (IOException)
            {
                return;
            }
            List<ReceivedNotification> received = new List<ReceivedNotification>();
            foreach (string line in lines)
            {
                string[] fields = line.Split('|');
                if (line.Trim().Length == 0)
                {
                    continue;
                }
                ReceivedNotification notification = new ReceivedNotification { id = _nextId++, title = fields[0], text = fields.Length > 1 ? fields[1] : string.Empty, badgeNumber = ++_badge, userData = new Dictionary<string, string>() };
                for (int i = 2; i < fields.Length; i++)
                {
                    int equals = fields[i].IndexOf('=');
                    if (equals > 0)
                    {
                        notification.userData[fields[i].Substring(0, equals)] = fields[i].Substring(equals + 1);
                    }
                }
                received.Add(notification);
            }
            if (received.Count > 0 && OnNotificationsReceived != null)
            {
                OnNotificationsReceived(received);
            }
        }
    }
}
