// Stand-in for the ByteDance LightGame SDK (ByteDance.Union): LGLogManager, device ids, A/B config and analytics.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace ByteDance.Union
{
    public static class LGLogManager
    {
        // The remote A/B config: no experiment is set, so every key answers the caller's default.
        private const string AbConfig = "{}";

        private static readonly List<object> _dataChangeCallbacks = new List<object>();

        // callback: an ILGLogDataChangeCallback; once the SDK is initialised it gets the ids and the A/B config.
        public static void AddDataChangeCallback(object callback)
        {
            _dataChangeCallbacks.Add(callback);
            if (LightGameSDK.initialized)
                SendLoaded(callback);
        }

        internal static void OnSdkInitialized()
        {
            foreach (var callback in _dataChangeCallbacks.ToArray())
                SendLoaded(callback);
        }

        private static void SendLoaded(object callback)
        {
            SdkCallbacks.Call(callback, "ILGLogDataChangeCallback", "OnIdLoaded", GetDid(), MadeUpId("iid"), GetSsid());
            SdkCallbacks.Call(callback, "ILGLogDataChangeCallback", "OnRemoteAbConfigGet", true, AbConfig);
        }

        public static string GetAbConfig(string key, string defaultValue)
        {
            return defaultValue;
        }

        public static string GetDid()
        {
            return MadeUpId("did");
        }

        public static string GetSsid()
        {
            return MadeUpId("ssid");
        }

        /// <summary>
        /// Only logs; nothing is reported, unlike the SDK, which sends the event.
        /// </summary>
        public static void OnEventV3(string eventName, string json)
        {
            Debug.Log($"[LightGame] {eventName} {json}");
        }

        // A 19-digit id, the same on every run on this machine.
        private static string MadeUpId(string kind)
        {
            var hash = SHA256.HashData(Encoding.UTF8.GetBytes(kind + ":" + Environment.MachineName));
            return (1_000_000_000_000_000_000UL + BitConverter.ToUInt64(hash, 0) % 9_000_000_000_000_000_000UL).ToString();
        }
    }
}
