/*
 * Routes ad requests to a native Android class or to iOS plugin functions, chosen by
 * Application.platform. On other platforms it does nothing except finish video ads at once. Awake
 * sets up the native side with this object's name and installs a default not-ready handler, and
 * IsReady, LoadAd, ShowAd and the close methods each branch the same way. ShowAd with a callback
 * stores it in _adCallback and AdHandler runs it once; on other platforms this happens
 * synchronously inside ShowAd for reward and full-screen videos. Every ShowAd also reports its key
 * as an analytics event through UMManager.
 */
using System.Runtime.InteropServices;
using UnityEngine;
using XXEngine;

namespace SoulEngine
{
    /// <summary>
    /// Ad keys passed unchanged to the native side and to analytics; ShowAd compares against
    /// RewardVideo and FullScreenVideo.
    /// </summary>
    public class ADType
    {
        public const string Banner = "Banner";
        public const string FullScreenVideo = "FullScreenVideo";

        public const string RewardVideo = "RewardVideo";
        public const string Insert = "Insert";
    }
    public class AdManager : XXEngine.UnitySingleton<AdManager>
    {

        [DllImport("__Internal")]
        private static extern void _InitAd(string name);

        [DllImport("__Internal")]
        private static extern bool _IsReady(string key);

        [DllImport("__Internal")]
        private static extern void _LoadAd(string key);

        [DllImport("__Internal")]
        private static extern void _ShowAd(string key);


        [DllImport("__Internal")]
        private static extern void _CloseBanner();

        [DllImport("__Internal")]
        private static extern void _CloseAd(string key);
        
        private AndroidJavaObject _ad;
        private AndroidJavaObject _instance;

        private System.Action _adCallback;
        
        public static System.Action IsNotReadyHandler;


        protected override void Awake()
        {
            base.Awake();
            // Assigning here replaces any handler set before Awake, so a custom handler must be
            // set after this object wakes.
            IsNotReadyHandler = () =>
            {
                XXEngine.Log.Debug("广告未准备好！");
            };
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    _ad = new AndroidJavaClass("com.galvitia.ad.AdManager");
                    // The instance from GetInstance serves LoadAd, ShowAd and the close calls,
                    // while IsReady calls the class itself.
                    _instance = _ad.CallStatic<AndroidJavaObject>("GetInstance");
                    _instance.Call("Init", gameObject.name);
                    break;
                case RuntimePlatform.IPhonePlayer:   // 在 iPhone 上运行游戏或程序
                    _InitAd(gameObject.name);
                    
                    break;
            }
        }
        
        public void Init()
        {

        }


        public bool IsReady(string key)
        {
            // Starts true, so platforms other than Android and iOS always report ready and never
            // call the not-ready handler.
            var ready = true;
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    ready = _ad.CallStatic<bool>("IsReady", key);
                    break;
                case RuntimePlatform.IPhonePlayer:   // 在 iPhone 上运行游戏或程序
                    ready = _IsReady(key);
                    break;
            }
            SoulEngine.Log.Critical(key + " Ad IsReady: " + ready);
            if (!ready)
            {
                if (IsNotReadyHandler != null)
                {
                    IsNotReadyHandler();
                }
            }
            return ready;
        }

        public void LoadAd(string key)
        {
            SoulEngine.Log.Critical("LoadAd: " + key);
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    _instance.Call("LoadAd", key);
                    break;
                case RuntimePlatform.IPhonePlayer:   // 在 iPhone 上运行游戏或程序
                    _LoadAd(key);
                    break;
            }
        }

        public void ShowAd(string key, System.Action callback)
        {
            // Replaces any callback still pending from an earlier ShowAd, which then never runs.
            _adCallback = callback;
            ShowAd(key);
        }

        public void ShowAd(string key)
        {
            SoulEngine.Log.Critical("ShowAd:" + key);
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    _instance.Call("ShowAd", key);
                    break;
                case RuntimePlatform.IPhonePlayer:  // 在 iPhone 上运行游戏或程序
                    _ShowAd(key);
                    break;
                default:
                    // Outside Android and iOS, only the two video keys complete at once; Banner
                    // and Insert leave a stored callback pending.
                    if (key == ADType.RewardVideo || key == ADType.FullScreenVideo)
                    {
                        AdHandler(string.Empty);
                    }
                    break;
            }
            // Runs on every platform after the show request, so on other platforms a video
            // callback has already run before this event.
            XXEngine.UnitySingleton<UMManager>.Instance.Event(key);
        }

        public void CloseBanner()
        {
            // Platforms other than Android and iOS ignore the close request.
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    _instance.Call("CloseBanner");
                    break;
                case RuntimePlatform.IPhonePlayer:  // 在 iPhone 上运行游戏或程序
                    _CloseBanner();
                    break;
            }

        }

        public void CloseAd(string key)
        {
            SoulEngine.Log.Critical("CloseAd:" + key);
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    _instance.Call("CloseAd", key);
                    break;
                case RuntimePlatform.IPhonePlayer:  // 在 iPhone 上运行游戏或程序
                    _CloseAd(key);
                    break;
            }
        }
        public void AdHandler(string str)
        {
            // Cleared before the call so each callback runs at most once, even if it throws, and a
            // callback that one stores by showing another ad is kept. The string argument is ignored.
            if (_adCallback != null)
            {
                System.Action callback = _adCallback;
                _adCallback = null;
                callback();
            }
        }

        public void Log(string str)
        {

        }
        

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }
    }
}
