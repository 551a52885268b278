/*
 * Shows one achievement with title, description and trophy image, dimmed when its state is 0. Init
 * runs once, on enable, from SetData or from the context menu. It fills any unassigned references
 * from children and wires a click that plays every TransitionIn and TransitionOut under the
 * description's container.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AldeTra {
[ExecuteInEditMode()]
public class MuseumListItem : ListItem {
	
	bool _initialized;

	public Text Title, Description;
	public Image LogoImage; 
	public Image DescContainer;

	TransitionIn[] _transin;
	TransitionOut[] _transout;

	
	
	[ContextMenu("Init")]
	public void Init(){

		_initialized = true;
		Text[] texts = GetComponentsInChildren<Text>();
		if(!_button){
			_button = GetComponent<Button>();
		}
		// Falls back to the first two Text children in hierarchy order.
		if(!Title){
			Title = texts[0];
		}
		if(!Description){
			Description = texts[1];
		}
		if(!LogoImage){
			LogoImage = transform.Find("Image").GetComponent<Image>();
		}
		
		_button.onClick.AddListener(OnClick);
		// Takes the nearest Image on Description's object or on its parents.
		DescContainer = Description.transform.GetComponentInParent<Image>();
		_transin = DescContainer.GetComponentsInChildren<TransitionIn>();
		_transout = DescContainer.GetComponentsInChildren<TransitionOut>();
		
		
		
	}

	void OnEnable(){
		if(!_initialized){
			Init();
		}


	}

	void OnClick(){
		// Pauses the container's running LeanTween tweens before the transitions start.
		LeanTween.pause(DescContainer.gameObject);
		for(int i = 0; i < _transin.Length; i++){
			_transin[i].Play();
		}

		for(int i = 0; i < _transout.Length; i++){
			_transout[i].Play();
		}
	}

	
	public override void SetData (object data, Color stripeColor){
		
		if(!_initialized){
			Init();
		}
		
		base.SetData(data, stripeColor);
		AchievementVO vo = data as AchievementVO;
		Title.text = vo.name.ToUpper();
		Description.text = vo.description;
		LogoImage.sprite = Core.main.gameData.GeTrophyById(vo.id);
		LogoImage.SetNativeSize();
		// State 0 gives 10% opacity; any other state gives full opacity.
		GraphicsExtensions.SetAlpha(LogoImage, vo.state == 0 ? .1f : 1);
	}
}
}
