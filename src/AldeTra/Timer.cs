/*
 * Counts frame time while running, firing TickTimer each time tickInterval seconds build up and
 * EndTimer once interval is reached, after which it resets and restarts if loop is set. It uses
 * Time.deltaTime and does nothing unless its owner calls Update every frame and has called Start.
 */
using UnityEngine;
using UnityEngine.Events;

namespace AldeTra
{
	public class Timer
	{
		public UnityEvent EndTimer = new UnityEvent();
		public UnityEvent TickTimer = new UnityEvent();
		public float tickInterval = 1f;
		public bool loop = false;

		protected float _currTime = 0f;
		protected float _secsCount = 0f;
		protected bool _running = false;

		public Timer(float tinterval = 1f, bool tloop = false)
		{
			loop = tloop;
			interval = tinterval;
			_currTime = _secsCount = 0;
			_running = false;
		}

		/// <summary>
		/// Please call this method in Update!
		/// </summary>
		public void Update()
		{
			if (!_running)
				return;

			_currTime += Time.deltaTime;
			_secsCount += Time.deltaTime;

			// The tick counter restarts at 0 and drops any overshoot, so with tickInterval 1 and
			// 0.6-second frames ticks fire at 1.2 and 2.4 seconds.
			if (_secsCount >= tickInterval)
			{
				TickTimer.Invoke();
				_secsCount = 0;
			}

			if (_currTime >= interval)
			{
				// Reset runs before EndTimer is invoked, so listeners see currentTime 0 and any
				// Start or Stop they call decides the running state.
				Reset();
				if (loop) Start();
				EndTimer.Invoke();
			}
		}

		public virtual void Reset()
		{
			_currTime = _secsCount = 0;
			_running = false;
		}

		public virtual void Restart()
		{
			Reset();
			Start();
		}

		public virtual void Stop()
		{
			_running = false;
		}

		public virtual void Start()
		{
			_running = true;
		}

		public virtual void Pause (bool val)
		{
			_running = !val;
		}

		public bool IsRunning
		{
			get { return _running;}
			set { _running = value;}
		}
		public float currentTime
		{
			get { return _currTime; }
		}

		public float interval { get; set; }
	}
}
