/*
 * Drives the in-game HUD for one match. It listens for score, kill, hole-growth, death and
 * countdown events, updates the UiPlayPanel labels and animations, and decides when the match
 * ends. The clock starts when "Game_StartDownTimeFinish" arrives: modes other than 2 get a
 * 120-second countdown. Mode 2 instead starts a 15-second countdown once any player reaches hole
 * level 20, which Update checks every frame. Every end path goes through EndGame, sometimes after
 * a resurrect panel that is offered when a reward video is ready. All listeners added in Awake are
 * removed together in OnDestroy.
 */
using DG.Tweening;
using SoulEngine;
using SoulEngine.UI;
using UnityEngine;
using UnityEngine.UI;



namespace BlackHole
{
    public class UiPlayMediator : UiMediator
    {
        public UiPlayPanel UiPlayPanel;
        int Score;
        /// <summary>
        /// One Timer added in Awake and shared by both countdowns; its CurrentTime is treated as
        /// elapsed seconds and subtracted from the total to get the time remaining.
        /// </summary>
        Timer _downTimer;
        public GameObject FlapTextPrefab;
        int _killCount = 0;
        /// <summary>
        /// Becomes true once any player reaches hole level 20 in mode 2, so later frames return at
        /// the guard instead of starting the 15-second timer again.
        /// </summary>
        bool _survivalDownTime = false;

        public int AdResurrectCount = 0;

        int _deadCount = 0;

        bool _isVibrating = false;

        public int AdResurrectCount2 = 0; //生存模式看激励广告复活次数
        protected override void Awake()
        {
            base.Awake();

            UiPlayPanel = (UiPlayPanel)Panel;
            _downTimer = gameObject.AddComponent<Timer>();

            EventControl.AddListener<int>(this, "ScoreUpdate", FlapText);
            EventControl.AddListener<int, BasePlayer>(this, "KillPlayer", KillPlayer);
            EventControl.AddListener<int>(this, "HoleUp", HoleUp);
            EventControl.AddListener<BasePlayer>(this, "IsDead", IsDead);
            EventControl.AddListener(this, "Game_StartDownTimeFinish", StartGame);
            EventControl.AddListener(this, "Game_SurvivalDownTimeFinish", SurvivalDownTimeFinish);
            string killstr = MultiLanguageMgr.GetText(20003);
            // Shows the kill label with a count of 0 before any kill event arrives.
            UiPlayPanel.LabKillPlayer.text = string.Format("{0}:{1}", killstr, _killCount);

        }

        protected override void Update()
        {
            base.Update();
            // Polled every frame; the method returns at once outside mode 2 or after the survival
            // timer has started.
            SurvivalDownTimeFinish();
        }

        void SurvivalDownTimeFinish()
        {
            if (CommonData.GameMode != 2 || _survivalDownTime)
            {
                return;
            }
            var players = PlayerPool.GetPlayers();
            foreach (var item in players)
            {
                if (item.HoleLevel >= 20)
                {
                    _survivalDownTime = true;
                }
            }
            if (!_survivalDownTime)
            {
                return;
            }
            // Reached only on the frame the flag first turns true, so this timer is started only
            // once.
            _downTimer.StartInvokeRepeating(15f, 1f, delegate
            {
                //现在剩余时间
                float currTime = 15f - _downTimer.CurrentTime;

                UiPlayPanel.LabRestTimeTips.gameObject.SetActive(true);
                UiPlayPanel.LabRestTimeTips.text = currTime + "";
                AnimMgr.EnlargeAndShrink(UiPlayPanel.LabRestTimeTips.transform, 1.6f, 0.4f);
                if (currTime <= 0)
                {
                    EndGame(null);
                    return;
                }
            });
        }

        public void StartGame()
        {
            UMManager.Instance.Event("gamestart");

            UiPlayPanel.ActivePlayerPanel(true);
            if (CommonData.GameMode == 2)
            {
                return;
            }
            // Only modes other than 2 reset the per-match death and ad flags and get the timed
            // countdown; mode 2 returns before this point.
            CommonData.DeadCount = 0;
            CommonData.siwangfuhuoAds = false;


            DownTime(120f);
        }

        public void DownTime(float time)
        {
            _downTimer.StartInvokeRepeating(time, 1f, delegate
            {
                //现在剩余时间
                float currTime = time - _downTimer.CurrentTime;

                //时间到30秒提示
                if (Mathf.Abs(currTime - 60) <= 0)
                {
                    // An absolute difference can't be below zero, so this fires only on the tick
                    // where exactly 60 seconds remain; the 30-second check below works the same
                    // way.
                    RestTimeTipsShow(60);
                }

                if (Mathf.Abs(currTime - 30) <= 0)
                {
                    RestTimeTipsShow(30);
                }
                // Shows minutes:seconds, each part padded by TimeStr, so 75 remaining seconds
                // gives 01:15 and 120 gives 02:00.
                string str = string.Format(
                    "<size=50>{0}</size>",
                    TimeStr((int)currTime / 60) + ":" + TimeStr((int)currTime % 60)
                    );
                UiPlayPanel.LabDownTime.text = str;


                // In the last ten seconds the large center label also counts down with a pulse.
                if (currTime <= 10)
                {


                    UiPlayPanel.LabRestTimeTips.gameObject.SetActive(true);
                    UiPlayPanel.LabRestTimeTips.text = currTime + "";
                    AnimMgr.EnlargeAndShrink(UiPlayPanel.LabRestTimeTips.transform, 1.6f, 0.4f);
                }

                if (currTime <= 0)
                {
                    // Mode 3 offers a resurrect only while AdResurrectCount is below 1 and a video
                    // is ready, as a 5-second panel whose callback ends the game. Otherwise the
                    // match ends at once.
                    if (CommonData.GameMode == 3 && AdResurrectCount < 1 && AdManager.Instance.IsReady("RewardVideo"))
                    {
                        Panel.NewChildPanel<UiResurrectPanel>("UI/UiPlay/UiResurrectPanel").Set(5f, MultiLanguageMgr.GetText(20018), delegate
                        {
                            EndGame(null);
                        });
                    }
                    else
                    {
                        EndGame(null);
                    }
                }
            });
        }
        /// <summary>
        /// Records game over, updates the result play counter, opens the settlement panel under
        /// WinPanel and closes the play panel immediately. It dispatches "GameOver" last.
        /// </summary>
        public void EndGame(BasePlayer player)
        {
            CommonData.SetGameOver(true);
            AdManager.Instance.IsReady("RewardVideo");
            // While closeNdResult is positive, each finished match raises NdResultPlayCount;
            // otherwise the counter resets to 0.
            if (CommonData.closeNdResult > 0)//排除第一局
            {
                CommonData.NdResultPlayCount++;
            }
            else
            {
                CommonData.NdResultPlayCount = 0;
            }

            PanelRoot.WinPanel.NewChildPanel<UiSettlementPanel>("UI/UiSettlement/UiSettlementPanel").Show();

            UiPlayPanel.CloseImmediate(false);

            EventControl.Dispatch(this, "GameOver");
        }

        void HoleUp(int level)
        {
            string tips;
            // Level 20 and above picks a different message; the same level is passed to
            // OffShadowCast afterwards.
            if (level >= 20)
            {
                tips = MultiLanguageMgr.GetText(20008);
            }
            else
            {
                tips = MultiLanguageMgr.GetText(20009);
            }

            UiPlayPanel.TrHoleUp.GetComponentInChildren<Text>(true).text = tips;

            UiPlayPanel.TrHoleUp.localPosition = new Vector3(0, 100, 0);
            UiPlayPanel.TrHoleUp.gameObject.SetActive(true);
            // The banner starts at y=100, rises to y=400 over 0.6 s and hides itself when the
            // tween completes.
            UiPlayPanel.TrHoleUp.DOLocalMoveY(400, 0.6f).SetEase(Ease.OutExpo).OnComplete(() =>
            {

                UiPlayPanel.TrHoleUp.gameObject.SetActive(false);
            });

            SceneMgr.Instance.SceneTools.OffShadowCast(level);
        }

        void IsDead(BasePlayer killer)
        {

            // Mode 1 does not end the match; it only shows a notice naming the killer in their
            // hole color and plays an interstitial ad if one is ready.
            if (CommonData.GameMode == 1)
            {

                UiPlayPanel.ObjResurrection.SetActive(true);
                string killedText = string.Format("{0}<color=#{1}><size=48>{2}</size></color>{3}",
                    MultiLanguageMgr.GetText(20010),
                    killer.HoleColor.Trim(), killer.PlayerName,
                    MultiLanguageMgr.GetText(20011));

                UiPlayPanel.ObjResurrection.GetTextByName("KilledLabel").text = killedText;

                if (AdManager.Instance.IsReady("Insert"))
                {
                    AdManager.Instance.ShowAd("Insert", null);

                }
                // This tween to unit scale is used for its OnComplete, which hides the notice
                // after 3 seconds.
                transform.DOScale(Vector3.one, 3f).OnComplete(() =>
                {
                    UiPlayPanel.ObjResurrection.SetActive(false);
                });
            }

            if (CommonData.GameMode == 2)
            {

                // In mode 2, a death offers the resurrect panel while AdResurrectCount2 is under 3
                // and a video is ready. Returning early here skips the _deadCount increment.
                if (AdResurrectCount2 < 3 && AdManager.Instance.IsReady("RewardVideo"))//达到3次，不再弹出
                {
                    Panel.NewChildPanel<UiResurrectPanel>("UI/UiPlay/UiResurrectPanel").Set(5f, MultiLanguageMgr.GetText(20019), delegate
                    {
                        EndGame(killer);
                    });
                    return;
                }
                else
                {
                    EndGame(killer);
                }
            }
            _deadCount++;
        }

        void KillPlayer(int score, BasePlayer killedPlayer)
        {


            // Each kill raises the counter and refreshes the label. It also floats a tip showing
            // the awarded score, tinted in the victim's skin color, from y=50 to y=330 over one
            // second.
            _killCount++;
            string killstr = MultiLanguageMgr.GetText(20003);
            string des = MultiLanguageMgr.GetText(20012);
            UiPlayPanel.LabKillPlayer.text = string.Format("{0}:{1}", killstr, _killCount);
            UiPlayPanel.LabKillPlayerTips.text = des + " +" + score;
            UiPlayPanel.LabKillPlayerTips.color = killedPlayer.SkinColor;
            var tr = UiPlayPanel.TrKillPlayerTips;
            tr.gameObject.SetActive(true);
            tr.localPosition = new Vector3(0, 50, 0);
            tr.DOLocalMoveY(330, 1f).SetEase(Ease.OutExpo).OnComplete(() =>
            {
                tr.gameObject.SetActive(false);
            });
        }

        //倒计时小面板
        void RestTimeTipsShow(int time)
        {
            // Hides all children first so that only RestTimeTips is visible. The label then reads
            // the seconds followed by the localized suffix.
            UnityExtend.HideAllChild(UiPlayPanel.TrRestTimeTips);
            var restTr = UiPlayPanel.TrRestTimeTips.Find("RestTimeTips");
            restTr.gameObject.SetActive(true);
            AnimMgr.EnlargeAndCancleByOver(restTr, 1, 0.6f, 1f, null);
            string limitTimeTips = MultiLanguageMgr.GetText(20013);
            UiPlayPanel.TrRestTimeTips.GetTextByName("RestTimeTipsLabel").text = string.Format("{0}{1}", time, limitTimeTips);
        }

        /// <summary>
        /// Pads single digits with a leading zero: 5 gives "05", while 12 stays "12".
        /// </summary>
        string TimeStr(int time)
        {
            if (time < 10)
                return "0" + time;
            return time + "";
        }

        void FlapText(int score)
        {
            // The prefab is loaded from Resources on the first call if it was not assigned, then
            // reused.
            if (FlapTextPrefab == null)
            {
                FlapTextPrefab = Resources.Load<GameObject>("Prefabs/FlapText");
            }

            var txt = UnityExtend.CreateLocalChild(gameObject, FlapTextPrefab);
            string showStr = "+" + score;
            if (CommonData.GameMode == 3)
            {
                // Mode 3 shows the score as a percentage of BuildingPool.Sum, cut to two decimals.
                // For example, score 3 with Sum 400 gives 30000/400 = 75, which floors to 75 and
                // divides by 100 to show "+0.75%".
                showStr = "+" + System.Math.Floor((score * 10000f) / BuildingPool.Sum) / 100 + "%";
            }
            txt.GetComponentInChildren<Text>().text = showStr;
            txt.transform.localPosition = new Vector3(0, 100, 0);

            var text = txt.GetComponentInChildren<Text>();
            text.color = Color.white;
            // The popup rises to y=200 in 0.6 s, then fades to transparent over 0.3 s and is
            // destroyed.
            txt.transform.DOLocalMoveY(200, 0.6f).SetEase(Ease.OutExpo).OnComplete(() =>
            {
                DOTween.ToAlpha(() => text.color, (x) => text.color = x, 0, 0.3f).SetEase(Ease.OutQuad).OnComplete(() =>
                {
                    txt.SetActive(false);
                    Destroy(txt);
                });

            });

            // _isVibrating limits haptics to one 50 ms vibration at a time. A 0.05 s tween on the
            // mediator's own transform clears the flag, so score events in that window skip
            // vibration.
            if (HoleDataMgr.UserData.setting.ShockOpen == 1 && !_isVibrating)
            {
                _isVibrating = true;
                SDKManager.Instance.Vibrate(50);
                transform.DOScale(Vector3.one, 0.05f).SetEase(Ease.OutCirc).OnComplete(() =>
                {
                    _isVibrating = false;
                });
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Removes every listener this mediator registered in Awake.
            EventControl.RemoveListener(this);
        }
    }
}
