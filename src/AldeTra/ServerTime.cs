/*
 * Keeps a local clock that starts from a server timestamp and advances once per real-time second
 * in a coroutine. It publishes "HH:mm:ss" every second and "HH:mm" every minute. StartTicking must
 * be called first; calling it again resets the time without starting a second coroutine. The
 * season string is built from the year and month taken at start.
 */
using System;
using System.Collections;
using UnityEngine;

namespace AldeTra
{
    public class ServerTime : MonoBehaviour
    {	
		public double ServerStartTime;
		public Action TimeMinuteUpdate;
		public Action<string> TimeSecondUpdate;

		private int _minutes;
		private int _seconds;
		private int _hours;

		private string _timeShort;
		private string _timeLong;
		
		private DateTime _currentDate;

		private string _year;
		private string _month;

		public bool running;

		public string GetTimeShort() { return _timeShort; }
		public string GetTimeLong() { return _timeLong; }
		public string GetSeason() { return _year +"/"+ _month; }

		IEnumerator UpdateTimeAsync()
		{
			while(running)
			{
				// WaitForSecondsRealtime keeps ticking even when Time.timeScale is changed or
				// paused.
				yield return new WaitForSecondsRealtime(1);
				UpdateTimeSecs();
			}
		}

		/// <summary>
		/// Seconds roll into minutes, minutes into hours, and hours wrap at 24, so 23:59:59 becomes
		/// 00:00:00. The stored date and season never advance.
		/// </summary>
		void UpdateTimeSecs()
		{		
			_seconds++;
			
			if(_seconds >= 60)
			{
				_seconds = 0;
				UpdateMinute();
			}
			
			_timeLong = string.Format ("{0:00}:{1:00}:{2:00}", _hours, _minutes, _seconds);
			
			TimeSecondUpdate.SafeInvoke(_timeLong);
		}
		
		void UpdateMinute()
		{
			_minutes++;
			if(_minutes >= 60)
			{
				_minutes = 0;
				_hours++;
				if(_hours == 24)
					_hours = 0;
			}
			
			_timeShort  = string.Format ("{0:00}:{1:00}", _hours, _minutes);
			
			TimeMinuteUpdate.SafeInvoke();
		}

		public void StartTicking(double serverTime)
		{
			ServerStartTime = serverTime;
			_currentDate = DateUtil.TimestampToDate(ServerStartTime);
			
			string fullDate = _currentDate.ToString("dd-MM-yyyy HH:mm:ss");
			
			string time = DateUtil.GetTime(fullDate);
			string date = DateUtil.GetDate(fullDate);
			
			_year = DateUtil.GetYear(date, 2);
			_month = DateUtil.GetMonth(date);
			
			_minutes = int.Parse(DateUtil.GetMinutes(time));
			_hours = int.Parse(DateUtil.GetHours(time));
			_seconds = int.Parse(DateUtil.GetSeconds(time));
			
			_timeShort  = string.Format ("{0:00}:{1:00}", _hours, _minutes);
			_timeLong = string.Format ("{0:00}:{1:00}:{2:00}", _hours, _minutes, _seconds);
			
			if(!running)
			{
				running = true;
				StartCoroutine(UpdateTimeAsync());
			}
		}

		public void StopTicking()
		{
			if(running)
			{
				running = false;
				// StopAllCoroutines stops every coroutine on this component, not only the ticking
				// loop.
				StopAllCoroutines();
			}
		}
    }
}
