/*
 * Base row for lists. SetData stores the row object and tints the background with the stripe
 * colour. It records that colour and the first text's colour as defaults, which SetUnselected and
 * ClearHighlight restore.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AldeTra {
[RequireComponent(typeof(Image), typeof(Button))]
public class ListItem : MonoBehaviour {
	
	protected Button _button;
	Color _defaultColor;
	Color _defaultTextColor;
	Image _bg;
	Text[] _texts;
	protected object _data;

	public object Data { 
		get { return _data; }
	}

	public bool IsHighlight { get; set; }
	
	
	public Button StripeButton {
		get {return _button;}
	}


	public void SetHighlight(Color highlight){
		IsHighlight = true;
		// The text cache is filled by whichever method runs first; SetData includes inactive
		// children, but this path does not.
		if( _texts == null){
			_texts = GetComponentsInChildren<Text>();
		}
		for(int i = 0; i < _texts.Length; i++){
			_texts[i].color = highlight;
		}
	}

	public void ClearHighlight(){
		IsHighlight = false;
		if( _texts == null){
			_texts = GetComponentsInChildren<Text>();
		}
		for(int i = 0; i < _texts.Length; i++){
			_texts[i].color = _defaultTextColor;
		}
	}

	
	public void SetSelected(Color stripeColor){
		_bg.color = stripeColor;
	}

	public void SetUnselected(){
		_bg.color = _defaultColor;
	}

	void OnDisable(){
		// Strips every click listener from the row's own button whenever the row is disabled.
		if(_button){
			_button.onClick.RemoveAllListeners();
		}

	}



	public virtual void SetData (object data, Color stripeColor){
		if( _texts == null){
			_texts = GetComponentsInChildren<Text>(true);
		}
		if(!_button){
			_button = GetComponent<Button>();
		}
		_bg = GetComponent<Image>();
		_bg.color = stripeColor;
		_defaultColor = _bg.color;
		
		if( _texts!= null){
			// Takes the default text colour from the first text, so a row needs at least one Text
			// child.
			_defaultTextColor = _texts[0].color;
		}
		_data = data;
	}
	
}
}
