// Stand-in for the Adjust (com.adjust.sdk) and Repro SDKs: they record what they receive in static lists and send nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
namespace com.adjust.sdk
{
    public class AdjustEvent
    {
        public readonly string eventToken;
        public readonly List<KeyValuePair<string, string>> callbackParameters = new List<KeyValuePair<string, string>>();
        public double? revenue;
        public string currency;
        public AdjustEvent(string eventToken) { this.eventToken = eventToken; }
        public void addCallbackParameter(string key, string value) => callbackParameters.Add(new KeyValuePair<string, string>(key, value));
        public void setRevenue(double amount, string currency) { revenue = amount; this.currency = currency; }
    }

    public static class Adjust
    {
        public static readonly List<AdjustEvent> TrackedEvents = new List<AdjustEvent>();
        public static void trackEvent(AdjustEvent adjustEvent) => TrackedEvents.Add(adjustEvent);
    }
}

public static class Repro
{
    public static readonly List<string> Calls = new List<string>();
    static string s_UserId = "";
    static void Record(string call) => Calls.Add(call);
    internal static void Reset() { Calls.Clear(); s_UserId = ""; }

    public static void Setup(string token) => Record("Setup " + token);
    public static void StartRecording() => Record("StartRecording");
    public static void DisableInAppMessageOnActive() => Record("DisableInAppMessageOnActive");
    public static void ShowInAppMessage() => Record("ShowInAppMessage");
    public static void EnablePushNotification(string senderId) => Record("EnablePushNotification " + senderId);
    public static string GetDeviceID() => SystemInfo.deviceUniqueIdentifier;
    public static string GetUserID() => s_UserId;
    public static void SetUserID(string id) { s_UserId = id; Record("SetUserID " + id); }
    public static void Track(string name) => Record("Track " + name);
    public static void TrackWithProperties(string name, Dictionary<string, string> properties) =>
        Record("Track " + name + " " + string.Join(",", properties.Select(p => p.Key + "=" + p.Value)));
    public static void SetStringUserProfile(string key, string value) => Record("Profile " + key + "=" + value);
    public static void SetIntUserProfile(string key, int value) => Record("Profile " + key + "=" + value);
    public static void SetDateUserProfile(string key, DateTime value) => Record("Profile " + key + "=" + value.ToString("o"));
}
