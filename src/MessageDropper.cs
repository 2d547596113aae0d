/*
 * Delivers messages to MessageSystem at set times measured from when this component started.
 * Entries come from the serialized list or from AddMessage, which turns a relative delay into an
 * absolute time. Update keeps the list sorted by time and, on each frame, releases every entry
 * that is due, in time order.
 */
using Assets.Scripts.Controller;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MessageDropper : MonoBehaviour
{
    private static MessageDropper _instance;

    public static MessageDropper Instance { get { return _instance; } }

    float elapsedTime;

    /// <summary>
    /// Orders messages by their due time; List.Sort is not stable, so messages due at the same
    /// moment may come out in any order.
    /// </summary>
    public class MessageComparer : IComparer<TimedMessage>
    {
        public int Compare(TimedMessage x, TimedMessage y)
        {
            return x.SecondsAfterStart.CompareTo(y.SecondsAfterStart);
        }
    }

    [Serializable]
    public class TimedMessage
    {
        /// <summary>
        /// Absolute time in seconds since the component started, compared against elapsedTime; not
        /// a delay.
        /// </summary>
        public float SecondsAfterStart;
        public string Message;
        public string Color;
    }

    [SerializeField]
    List<TimedMessage> messages = new List<TimedMessage>();

    private void Start()
    {
        if (_instance != null)
        {
            Debug.Log("A MessageDropper already exists! I am exiting.");
            Destroy(this.gameObject);
            return;
        }
        _instance = this;
    }

    private void Update()
    {
        elapsedTime += Time.deltaTime;
        // Re-sorting each frame also orders entries edited through the serialized list.
        messages.Sort(new MessageComparer());
        // Releases every due message in one frame; for example, entries due at 3 and 4 are both
        // sent once elapsedTime reaches 4.
        while (messages.Count > 0 && elapsedTime >= messages[0].SecondsAfterStart)
        {
            MessageSystem.Instance.AddMessage(messages[0].Message, messages[0].Color);
            messages.RemoveAt(0);
        }
    }

    public void AddMessage(string message, float secondsFromNow, string color = "white")
    {
        TimedMessage timedMessage = new TimedMessage();
        timedMessage.Message = message;
        timedMessage.Color = color;
        // Converts the delay to absolute time: at elapsedTime 12, a 3-second delay gives 15. A
        // delay of 0 is delivered on the next Update.
        timedMessage.SecondsAfterStart = elapsedTime + secondsFromNow;
        messages.Add(timedMessage);
        messages.Sort(new MessageComparer());
    }

}
