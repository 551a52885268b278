/*
 * Couples a Timer to the Bar, so the bar shrinks from full to empty as time passes while a text
 * shows the whole seconds left. Awake builds a timer from totalTime unless LoadTimer already built
 * one, and Update drives it each frame. The control methods forward to the timer, so they need it
 * to exist.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace AldeTra
{
    public class TimerBar : Bar
    {
        public Text BarText;

        public float totalTime = 1;
        protected Timer _timer;
        protected const string label = "{0}s";
        
        protected override void Awake()
        {
            base.Awake();
            // LoadTimer, if called before Awake, will already have built the timer.
            if (_timer == null)
            {
                _timer = new Timer(totalTime, false);
                _timer.tickInterval = 0.1f;
                _timer.TickTimer.AddListener(OnTimerTick);
                _timer.EndTimer.AddListener(OnTimerEnd);
            }            
        }

        public void LoadTimer(float time) {
            if (_timer == null)
            {
                totalTime = time;
                _timer = new Timer(totalTime, false);
                _timer.tickInterval = 0.1f;
                _timer.TickTimer.AddListener(OnTimerTick);
                _timer.EndTimer.AddListener(OnTimerEnd);
            }
            else
            {
                // An existing timer gets the new length and is stopped, so Start or Restart is
                // needed to run it.
                _timer.interval = totalTime = time;
                _timer.Stop();
            }
        }

        

        void OnTimerEnd()
        {
            
            Log.doLog("END TIME!");
        }


        protected virtual void OnTimerTick() {
            // Remaining time is the interval minus the elapsed time. TimeSpan.Seconds keeps only
            // the seconds part, so 7.8 s shows "7s" and 75 s shows "15s".
            TimeSpan t = TimeSpan.FromSeconds(_timer.interval - _timer.currentTime);  //convert it to Time Span        
            
            BarText.text = String.Format(label, t.Seconds);
        }

        public bool IsRunning {
            get {
                return _timer.IsRunning;
            }
        }

        public UnityEngine.Events.UnityEvent EndTimer
        {
            get
            {
                return _timer.EndTimer;
            }
        }

        public float interval {
            get {
                return _timer.interval;
            }

            set {
                _timer.interval = value;
                
            }
        }

        protected virtual void Update()
        {
            // Update our timer for it to function.
            if (_timer != null) {
                _timer.Update();

                // Fills from elapsed time: an interval of 10 and a currentTime of 2.5 give a Value
                // of 0.75, and the text "75%" when percentValueText is set.
                if(_timer.IsRunning)
                    Value = 1 - (_timer.currentTime / _timer.interval);
            }
        }

        /// <summary>
        /// Because it is public and named Start, Unity also calls it as the Start message, so the
        /// timer restarts when the component starts.
        /// </summary>
        public void Start() {
            _timer.Restart();
        }

        public  void Stop() {
            _timer.Stop();
        }

        public void Pause()
        {
            _timer.Pause(true);
        }

        public void Restart()
        {
            _timer.Restart();
        }

        public void Resume() {
            _timer.Pause(false);
        }
 
        
    }
}
