/*
 * Sends analytics events as an event name plus a JSON string through LGLogManager.OnEventV3,
 * holding them in a static queue until MelravanSdkAdapter.initialized is true. Because the public
 * methods carry Conditional("DLIF_OHY"), calls to them are dropped at compile time unless that
 * symbol is defined. Once initialized, each event first flushes the queue, so buffered events go
 * out before it in their original order; OnMelravanInitSuccess performs the same flush.
 */
using System.Collections.Generic;
using System.Diagnostics;
using DORLABEX.SimpleJSON;

namespace DORLABEX.MelravanAdapter
{
    public class MelravanAnalysis
    {
        class EventData
        {
            public string eventName;
            public JSONObject eventData;
        }

        static Queue<EventData> eventQueue;

        [Conditional("DLIF_OHY")]
        public static void Event(string eventName, params object[] args)
        {
            JSONObject jsonArgs = new JSONObject();
            // args alternate key and value, each stored as its string: ("level", 3, "win", true)
            // gives {"level":"3","win":"True"}; an odd count makes args[i + 1] throw.
            for (int i = 0; i < args.Length; i += 2)
            {
                jsonArgs[args[i].ToString()] = args[i + 1].ToString();
            }
            Event(eventName, jsonArgs);
        }

        [Conditional("DLIF_OHY")]
        public static void Event(string eventName, JSONObject jsonArgs)
        {
            if (MelravanSdkAdapter.initialized)
            {
                ProcessPending();
                SendEvent(eventName, jsonArgs.ToString());
            }
            else
            {
                EnqueueEvent(eventName, jsonArgs);
            }
        }

        [Conditional("DLIF_OHY")]
        public static void OnMelravanInitSuccess()
        {
            ProcessPending();
        }

        static void EnqueueEvent(string name, JSONObject data)
        {
            var eventData = new EventData();
            eventData.eventName = name;
            eventData.eventData = data;

            if (eventQueue == null)
            {
                eventQueue = new Queue<EventData>();
            }
            eventQueue.Enqueue(eventData);
        }

        static void ProcessPending()
        {
            if (eventQueue != null)
            {
                while (eventQueue.Count > 0)
                {
                    var eventData = eventQueue.Dequeue();
                    SendEvent(eventData.eventName, eventData.eventData != null ? eventData.eventData.ToString() : "{}");
                }
                // The emptied queue is dropped; EnqueueEvent builds a new one on demand.
                eventQueue = null;
            }
        }

        static void SendEvent(string name, string data)
        {
            ByteDance.Union.LGLogManager.OnEventV3(name, data);
        }
    }
}
