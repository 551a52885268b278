/*
 * Plays a numbered image sequence from StreamingAssets on a RawImage, loading each frame file over
 * a file URL. Update reloads the texture whenever the current frame path differs from the last
 * loaded one, even while paused, and advances frames at Fps only after Play. UpdateImage handles
 * loop windows and the end of the sequence, sets State, and raises SequenceEnded when a
 * non-looping run finishes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace AldeTra{

	public enum SequenceState { 
		Stopped,
		Playing,
		Paused,
		Looping,
		Ended
	}

	[RequireComponent(typeof(RawImage))]
	public class ImageSequencer : MonoBehaviour 
	{
		public string DirPath;
		public string FileBaseName;
		public string Extension;
		public int NumFrames;
		public int Fps = 25;
		public bool StartsAt0 = true;
		public bool PlayAtStart = true;

		[Header("Debug values")]
		[SerializeField] private bool _canPlay;
		[SerializeField] private int _currentFrame;
		[SerializeField] private bool _loop;
		private float _time;
		private RawImage _img;
		private int _loopStart;
		private int _loopEnd;
		private string _lastImage;
		private SequenceState _state;

		[Header("Events")] 
		public UnityEvent SequenceStarted = new UnityEvent();
		public UnityEvent SequencePaused = new UnityEvent();
		public UnityEvent SequenceEnded = new UnityEvent();

		public SequenceState State { get { return _state; } }

		void Awake ()
		{
			_img = GetComponent<RawImage>();

			Reset();
		}
		void Update ()
		{
			if(_lastImage != GetCurrentImage())
			{
				StartCoroutine( LoadStreamingAsset() );
			}

			if( !_canPlay)
				return;

			_time += Time.deltaTime;


			// With Fps 25 the threshold is 0.04 s. At 0.0167 s per frame the third Update reaches
			// about 0.05 s and advances, and the reset drops the leftover time.
			if( _time > (1f/Fps )) {
				_time = 0;
				UpdateImage();
			}
		}

		public void Reset()
		{
			StopLoop();
            _loopStart = 0;
			_loopEnd = 0;
			_currentFrame = StartsAt0 ? 0 : 1;
			_time = 0;
			_state = SequenceState.Paused;
			_canPlay = false;
		}

		public void Play() 
		{
			_canPlay = true;
			SequenceStarted.Invoke();
		}
        
		public void Play( int frame  ) 
		{
			_canPlay = true;
			// A frame at or past NumFrames starts from 0.
			_currentFrame = frame >= NumFrames ? 0 : frame;
			SequenceStarted.Invoke();
		}

		public void Pause(){ _canPlay = false; }
        
		public void Loop() 
		{
			_loopStart = 0;
			_loopEnd = NumFrames;
			_loop = true;
		}

		public void Loop( int startFrame, int endFrame  ) 
		{
			// An empty or reversed window is ignored, and both ends are clamped to NumFrames.
			if(endFrame <= startFrame)
				return;
			
			_loopStart = (startFrame > NumFrames ? NumFrames : startFrame);
			_loopEnd = (endFrame > NumFrames ? NumFrames : endFrame);
			_loop = true;
		}
        
		public void StopLoop() 
		{
			_loop = false;
		}

		public string GetCurrentImage()
		{
			return "file://" + System.IO.Path.Combine(Application.streamingAssetsPath, DirPath + 
				System.IO.Path.DirectorySeparatorChar + FileBaseName + 
				_currentFrame + "." + Extension );
		}

		public IEnumerator LoadStreamingAsset() 
		{
			// Recorded before loading, so Update does not start a second load of the same frame.
			_lastImage = GetCurrentImage();

			WWW www = new WWW(_lastImage);

			while (!www.isDone) {
				yield return null;
			}

			// A failed load logs the error and keeps the previous texture.
			if (!string.IsNullOrEmpty(www.error)) {
				Log.doLog(www.error);
				yield break;
			}
												 
			_img.texture = www.texture;

			_img.SetNativeSize();

			yield return null;
		}

		private void UpdateImage()
		{   
			StartCoroutine( LoadStreamingAsset() );
		 
			// Releases unused textures every Fps frames; at Fps 25 that is frames 0, 25, 50 and so
			// on.
			if( _currentFrame % Fps == 0) {
				Resources.UnloadUnusedAssets();   
			}
			
			_currentFrame ++;
            
			_state = SequenceState.Playing;

			// The loop window is checked first. With a loop from 5 to 8, frame 8 plays, then 9 is
			// replaced by 5.
			if ( _loop && _currentFrame > _loopEnd ) 
			{
				_currentFrame = _loopStart;
				_state = SequenceState.Looping;
			}

			// Frame NumFrames is still shown; only the step past it ends or restarts the run.
			if (_currentFrame > NumFrames) 
			{
				if(_loop)
				{
					_currentFrame = StartsAt0? 0 : 1;
					_state = SequenceState.Looping;
				}
				else 
				{  
					_canPlay = false;
					_state = SequenceState.Ended;
					_currentFrame = 0;
					SequenceEnded.Invoke();	
				}
				
			}
		}
	}
}
