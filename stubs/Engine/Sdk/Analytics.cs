// Stand-in for the Adjust (com.adjust.sdk) and Repro SDKs: they take the calls and send nothing; Repro keeps the user id it is given.
using System;
using System.Collections.Generic;
using UnityEngine;
namespace com.adjust.sdk
{
    public class AdjustEvent
    {
        public AdjustEvent(string eventToken) { }
        public void addCallbackParameter(string key, string value) { }
        public void setRevenue(double amount, string currency) { }
    }

    public class Adjust
    {
        public static readonly Adjust Ins = new Adjust();
        public void trackEvent(AdjustEvent adjustEvent) { }
    }
}

public static class Repro
{
    static string s_UserId = "";
    /// <summary>
    /// Empties the stored user id. The public Repro API has no such call; here SdkLoop.Reset calls
    /// it, so each new run starts with no user id.
    /// </summary>
    internal static void Reset() { s_UserId = ""; }

    public static void Setup(string token) { }
    public static void StartRecording() { }
    public static void DisableInAppMessageOnActive() { }
    public static void ShowInAppMessage() { }
    public static void EnablePushNotification(string senderId) { }
    public static string GetDeviceID() => SystemInfo.deviceUniqueIdentifier;
    public static string GetUserID() => s_UserId;
    public static void SetUserID(string id) { s_UserId = id; }
    public static void Track(string name) { }
    public static void TrackWithProperties(string name, Dictionary<string, string> properties) { }
    public static void SetStringUserProfile(string key, string value) { }
    public static void SetIntUserProfile(string key, int value) { }
    public static void SetDateUserProfile(string key, DateTime value) { }
}
