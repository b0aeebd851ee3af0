/*
 * Keeps one JSON string in memory, loaded from or created in the persistent data folder on Awake,
 * and rewrites the file about once a second. UpdateAction runs just before each write, so callers
 * can refresh JsonData and have it saved in the same pass.
 */
using System;
using UnityEngine;
using System.IO;

namespace XXEngine
{
    /// <summary>
    /// 本地信息保存管理器，以Json方式储存为.json文件在persistentDataPath安卓/data/data/"包名"/files目录下
    /// </summary>
    public class LocalDataMgr : UnitySingleton<LocalDataMgr>
    {
        public string DataPath;

        /// <summary>
        /// json数据内容容器 静态变量，程序运行期间只初始化一次
        /// </summary>
        public static string JsonData = string.Empty;

        public static Action UpdateAction;

        private DateTime _curTime;
        
        protected override void Awake()
        {
            base.Awake();
            DataPath = Path.Combine(Application.persistentDataPath, "LocalDataMgr.json");
            if (File.Exists(DataPath))
            {
                JsonData = File.ReadAllText(DataPath);
            }
            else
            {
                // On first run this writes the current JsonData, which is empty unless already
                // set, so the file exists from then on.
                File.WriteAllText(DataPath, JsonData);
            }
            _curTime = DateTime.Now;
            Log.Info("LocalDataMgr: " + JsonData);
            Log.Debug("Data: " + DateTime.Now.DayOfYear);
        }
        
        public void Init()
        {

        }

        private void Update()
        {
            if ((DateTime.Now - _curTime).TotalSeconds >= 1)
            {
                _curTime = DateTime.Now;
                if (null != UpdateAction)
                {
                    UpdateAction();
                }
                File.WriteAllText(DataPath, JsonData);
            }
        }
    }
}
