/*
 * Starts Umeng analytics in Awake with an app key and channel for each platform, then logs and
 * forwards event keys, optionally with a string value. Other platforms never start analytics, but
 * Event still forwards to it.
 */
using UnityEngine;
using Umeng;

namespace SoulEngine
{
    public class UMManager : UnitySingleton<UMManager>
    {
        protected override void Awake()
        {
            base.Awake();
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    Analytics.StartWithAppKeyAndChannelId("YOUR_UMENG_ANDROID_APPKEY", "TapTap");
                    break;
                case RuntimePlatform.IPhonePlayer:
                    Analytics.StartWithAppKeyAndChannelId("YOUR_UMENG_IOS_APPKEY", "Ios");
                    break; 
            }
        }

        public void Init()
        {

        }

        public void Event(string key)
        {
            Log.Critical("Event key:" + key);
            Analytics.Event(key);
        }

        /// <summary>
        /// The two-argument form sends str alongside the key.
        /// </summary>
        public void Event(string key, string str)
        {
            Log.Critical("Event key:" + key + " -- str:" + str);
            Analytics.Event(key, str);
        }
    }
}
