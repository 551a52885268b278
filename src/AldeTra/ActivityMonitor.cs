/*
 * Raises one event when user activity begins and another after a stretch of inactivity. Once the
 * settings allow it, Update treats a left click or any key press as activity and calls DoActivity.
 * DoActivity fires ActivityTracked only when the monitor goes from idle to active, and it resets
 * the timer on every call. While active, elapsed time builds up until it reaches TimeOut, then
 * LongInactivity fires once. Start copies the settings from Core.
 */
using UnityEngine;
using UnityEngine.Events;


namespace AldeTra {
	public class ActivityMonitor : MonoBehaviour {

		public UnityEvent ActivityTracked = new UnityEvent();
		public UnityEvent LongInactivity = new UnityEvent();

		float _time;

		[HeaderAttribute("Private")]
		[SerializeField]
		bool _isActive;
		[SerializeField]
		ActivitySettings _settings;



		// Use this for initialization
		void Start() {
			_settings = Core.settings.Activity;
		}

		// Update is called once per frame
		void Update() {

			if (!_settings.Active) return;

			if (_settings.UseMouse) {
				if (Input.GetMouseButtonDown(0)) {
					DoActivity();
				}

				if (Input.GetMouseButtonDown(1)) {
					Log.doLog("Pressed right click.");
				}

				if (Input.GetMouseButtonDown(2)) {
					Log.doLog("Pressed middle click.");
				}
			}

			if (_settings.UseKeyBoard && Input.anyKeyDown) {
				DoActivity();
			}

			if (_isActive) {
				_time += Time.deltaTime;
				// For example, with TimeOut 30 this fires after 30 seconds with no input, then
				// stays quiet until the next activity.
				if (_time >= _settings.TimeOut) {
					_isActive = false;
					LongInactivity.Invoke();
					Log.doLog("EndActivity");
				}
			}
		}

		public void DoActivity() {
			if (!_isActive) {
				ActivityTracked.Invoke();
				Log.doLog("StartActivity");
			}
			_isActive = true;
			_time = 0;
		}

		public void GoInactive() {
			_isActive = false;
		}
	}
}
