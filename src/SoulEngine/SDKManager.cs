/*
 * Bridges to a native SDK on Android or iOS for vibration and sends purchases to the store. Awake
 * connects the native side once per platform, and Vibrate branches the same way; on other
 * platforms it only logs. The static IsVibrate switch turns vibration off for every caller.
 */
using System.Runtime.InteropServices;
using UnityEngine;
using XXEngine;

namespace SoulEngine
{
    public class SDKManager : XXEngine.UnitySingleton<SDKManager>
    {

        [DllImport("__Internal")]
        private static extern void _InitSdk(string name);

        [DllImport("__Internal")]
        private static extern void _GetLongVibrate();

        [DllImport("__Internal")]
        private static extern void _GetLowVibrate();
        
        private AndroidJavaObject _sdk;
        private AndroidJavaObject _instance;

        public static bool IsVibrate = true;

        protected override void Awake()
        {
            base.Awake();
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    _sdk = new AndroidJavaClass("com.galvitia.sdk.SdkManager");
                    // Unlike the ad bridge, the object name goes to GetInstance itself instead of
                    // to a separate Init call.
                    _instance = _sdk.CallStatic<AndroidJavaObject>("GetInstance", gameObject.name);
                    break;
                case RuntimePlatform.IPhonePlayer:   // 在 iPhone 上运行游戏或程序
                    _InitSdk(gameObject.name);
                    break;
            }
        }
        
        public void Init()
        {

        }

        /// <summary>
        /// Buys a product through the store and answers with the "Pay" event (paid, product id).
        /// </summary>
        public void Pay(string productId)
        {
            // Purchase is called while the arguments are built, so the event fires only after it
            // returns, carrying its bool result first and the product id second.
            EventControl.Dispatch<bool, string>(this, "Pay", Billing.Store.Purchase(productId), productId);
        }


        public void Vibrate(int time)
        {
            if (!IsVibrate) return;
            Log.Critical("Vibrate:" + time);
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    // The 0L makes this a long array; Android ignores time and always sends this
                    // pattern with -1.
                    var pattern = new[] {0L, 10};
                    _instance.Call("SetVibrator", pattern, -1);
                    break;
                case RuntimePlatform.IPhonePlayer:
                    // A time of 100 or more selects the long vibration; 99 selects the low one.
                    if (time >= 100)
                    {
                        _GetLongVibrate();
                    }
                    else
                    {
                        _GetLowVibrate();
                    }
                    break;
            }

        }

        private bool IsChinese()
        {
            return Application.systemLanguage == SystemLanguage.Chinese;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }
    }
}
