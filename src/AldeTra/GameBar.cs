/*
 * Drives a timer bar that either counts down with a seconds label or shows a full bar with a fixed
 * message. Each Show* method sets the text, the bar value and whether the countdown label updates.
 * Goal, defense and fail states also start a two-sprite blink that Update advances, while the
 * default, end-game and waiting states restore the default sprite. Show must run before the goal,
 * defense and fail variants, since it is the only place that loads the sentence set they pick
 * their text from.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace AldeTra {

public class GameBar : TimerBar {

	[Header("Default Sprite")]
	public Sprite defaultSp;

	[Header("Goal Sprites")]
	public Sprite goalSp; 
	public Sprite goalHighlightSp;

	[Header("Fail Sprites")]
	public Sprite failSp; 
	public Sprite failHighlightSp;



	Image _img; 
	/// <summary>
	/// Seconds each blink sprite stays on screen; with two sprites, one full cycle takes 0.4 s.
	/// </summary>
	const float _blinkInterval = 0.2f;
	bool _animating;
	Sprite[] _currentSps;
    int _currentSpsIndex;
    float _time;

    bool _showTimeText;
    SentencesVO _sentences;

    protected override void Awake(){

    	base.Awake();
    	percentValueText = null;
    	_img = image.GetComponent<Image>();
    }

    public void Show(){

    	BarText.gameObject.SetActive(true);
    	gameObject.SetActive(true);
    	if(_sentences == null){
    		_sentences = Core.locale.Sentences;
    	}

    	if(!_img){
    		_img = image.GetComponent<Image>();
    	}

    }


    public void Hide(){
    	BarText.gameObject.SetActive(false);
    	gameObject.SetActive(false);
    }

    protected override void Update(){
    	base.Update();

    	// Adds up frame time and, once 0.2 s has passed, resets the counter and steps to the next
    	// sprite, wrapping back to index 0 after the last one.
    	if(_animating){
    		_time += Time.deltaTime;
    		if(_time >= _blinkInterval){
    			_time = 0;
	    		_currentSpsIndex++;
	    		if(_currentSpsIndex > _currentSps.Length-1){
	    			_currentSpsIndex = 0;
	    		}
	    		_img.sprite = _currentSps[_currentSpsIndex];
	    	}
    	}

    }

    protected override void OnTimerTick(){

    	// Only ShowDefault sets this flag. Remaining time is interval minus elapsed time, and
    	// TimeSpan.Seconds is its 0–59 seconds part, so interval 10 and currentTime 3.4 give 6.6
    	// s, written into label as 6.
    	if(_showTimeText){
    		TimeSpan t = TimeSpan.FromSeconds(_timer.interval - _timer.currentTime);
	    	BarText.text = string.Format(label, t.Seconds );
    	}
    }

    public void ShowGoal(){

    	Log.doLog(this + " : ShowGoal");

    	gameObject.SetActive(true);
    	_showTimeText = false;
    	_animating = true;
    	Stop();
    	Value = 1;
    	BarText.gameObject.SetActive(true);
    	BarText.text = _sentences.GetRandomGoal();
    	StartAnimatingText(goalSp, goalHighlightSp);
    }

    public void ShowDefense(){

    	Log.doLog(this + " : ShowDefense");

    	gameObject.SetActive(true);
    	_showTimeText = false;
    	Stop();
    	BarText.gameObject.SetActive(true);
    	BarText.text = _sentences.GetRandomDefense();
    	Value = 1;
    	StartAnimatingText(failSp, failHighlightSp);

    }

    public void ShowFail(bool isPole = false){

    	Log.doLog(this + " : ShowFail");

    	gameObject.SetActive(true);
    	_showTimeText = false;
    	Stop();
    	BarText.gameObject.SetActive(true);

    	// isPole picks a post sentence instead of a generic fail sentence.
    	if(!isPole){
    		BarText.text = _sentences.GetRandomFail();
    	}else{
    		BarText.text = _sentences.GetRandomPost();
    	}

    	StartAnimatingText(failSp, failHighlightSp);
    	Value = 1;
    }

    public void ShowDefault(float interval){

    	Log.doLog(this + " : ShowDefault");

    	gameObject.SetActive(true);
    	_showTimeText = true;
    	BarText.gameObject.SetActive(true);
    	// Clears any blink before the timer is reloaded with the new interval and restarted.
    	StopAnimatingText();
    	LoadTimer(interval);
    	Restart();
    }

    public void ShowEndGame(){

    	Log.doLog(this + " : ShowGameEnd");

    	gameObject.SetActive(true);
    	_showTimeText = false;
    	BarText.gameObject.SetActive(true);
    	BarText.text = MultiLangText.Translate("game_end");
    	StopAnimatingText();
    	Value = 1;
    	Stop();

    }

    public void ShowWaiting(){

    	Log.doLog(this + " : ShowWaiting");
    	Stop();
    	gameObject.SetActive(true);
    	_showTimeText = false;
    	BarText.gameObject.SetActive(true);
    	BarText.text = MultiLangText.Translate("waiting_for_opponent");
    	StopAnimatingText();
    	Value = 1;

    }



    void StopAnimatingText(){
    	_img.sprite = defaultSp;
    	_currentSps = null;
    	_animating = false;
    	_currentSpsIndex = 0;
    }

    /// <summary>
    /// Replaces the sprite pair and restarts the blink clock, so the first swap comes a full
    /// interval later.
    /// </summary>
    void StartAnimatingText(Sprite sp1, Sprite sp2){
    	_currentSps = new Sprite[] { sp1, sp2};
    	_img.sprite = _currentSps[_currentSpsIndex];
    	_currentSpsIndex = 0;
    	_animating = true;
    	_time = 0;
    }
	


}
}
