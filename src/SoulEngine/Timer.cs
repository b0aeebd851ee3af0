/*
 * Update drives the timer. StartInvokeRepeating resets the tick count and primes the elapsed time
 * to a full interval, so the first Update already fires a tick. From then on, Update drains whole
 * intervals from the accumulated frame time.
 */
using System;
using UnityEngine;

namespace SoulEngine
{
    /// <summary>
    /// 倒计时节拍器。StartInvokeRepeating 之后的下一帧回调一次（CurrentTime = 0），之后每过 interval 秒回调一次，
    /// CurrentTime 按节拍数 × interval 精确累加（调用方用 total - CurrentTime 与整数比较），
    /// 到 CurrentTime == total 的那一拍回调后停止。可随时重新开始。
    /// </summary>
    public class Timer : MonoBehaviour
    {
        public float CurrentTime;

        private float _total;
        private float _interval;
        private Action _callback;
        private int _ticks;
        private float _elapsed;
        private bool _running;

        public void StartInvokeRepeating(float total, float interval, Action callback)
        {
            _total = total;
            _interval = interval;
            _callback = callback;
            _ticks = 0;
            CurrentTime = 0;
            // 第一拍不用等待。
            _elapsed = interval;
            _running = true;
        }

        private void Update()
        {
            if (!_running)
            {
                return;
            }
            _elapsed += Time.deltaTime;
            // 留一点余量，免得浮点累加差一丝而晚一帧。
            while (_running && _elapsed >= _interval - 0.0001f)
            {
                // A long frame can hold several intervals; the loop fires a tick for each and
                // exits once the last tick clears _running.
                _elapsed -= _interval;
                Tick();
            }
        }

        private void Tick()
        {
            // CurrentTime comes from the tick count, not from summed frame times. With total 3 and
            // interval 1, the ticks report 0, 1, 2, 3 and stop after 3.
            CurrentTime = _ticks * _interval;
            _ticks++;
            var last = CurrentTime >= _total;
            if (last)
            {
                _running = false;
            }
            if (_callback != null)
            {
                _callback();
            }
        }
    }
}
