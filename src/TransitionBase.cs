/*
 * Animates a UI graphic's position, scale or alpha with LeanTween, choosing the animation from a
 * TransitionType. Awake records the element's resting size, anchored position and pivot, plus the
 * parent CanvasScaler's reference resolution. The slide methods use these to place the element
 * just beyond a screen edge and tween it back, or to tween it away. Play dispatches on the current
 * transition, which starts as TransitionIn and can be changed with SetTransition. Subclasses set
 * _autoStart and _startPositioned before the base Awake so that Start can play automatically.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(MaskableGraphic))]
public class TransitionBase : MonoBehaviour {

  /// <summary>
  /// Raised through Completed and Started from the movement or scale tween; fades never raise
  /// either event.
  /// </summary>
  public delegate void TransitionEnded();
  public event TransitionEnded OnTransitionEnded;
  public delegate void TransitionStarted();
  public event TransitionStarted OnTransitionStarted;

  public TransitionType TransitionIn;
  /// <summary>
  /// Duration of each tween in seconds; Delay is the wait before every tween of a transition
  /// starts.
  /// </summary>
  public float Time = 0.8f;
  public float Delay;

  /// <summary>
  /// Extra distance past the edge so the element ends fully off screen.
  /// </summary>
  [HideInInspector]
  public float Padding = 25f;

  float ScreenX {
    get {
      // The anchor's offset in design units, e.g. 1920 * 1 = 1920 for a right-anchored element; 0
      // without a RectTransform.
      return _design.x * ((_rectTransform != null) ? _rectTransform.anchorMin.x : 0);
    }
  }
  float ScreenY {
    get {
      // Same for height, but with no null guard, so it needs Awake to have found the
      // RectTransform.
      return (_design.y) * _rectTransform.anchorMin.y;
    }
  }
  /// <summary>
  /// Width left of the pivot, e.g. 50 for a 100 wide centred element.
  /// </summary>
  float SizeX{
    get{
      return _initialSize.x * _initialPivot.x;
    }
  }
  float SizeY{
    get{
      // Height above the pivot, e.g. 80 * (1 - 0.25) = 60 for a pivot y of 0.25.
      return _initialSize.y * (1 - _initialPivot.y);
    }
  }

  /// <summary>
  /// Ease for movement and scale; most alpha tweens run linear regardless.
  /// </summary>
  public LeanTweenType TransitionEase;

  /// <summary>
  /// Smooth Settings
  /// </summary>
  [HideInInspector]
  public float scaleStart;
  /// <summary>
  /// Target scale for SmoothIn and ScaleIn and start scale for SmoothOut; scaleStart defaults to 0,
  /// so those grow from nothing.
  /// </summary>
  [HideInInspector]
  public float scaleEnd = 1f;
  [HideInInspector]
  public bool fadeToo = true;

  /// <summary>
  /// The initial values are captured in Awake, before any tween moves the element, so they serve as
  /// its resting pose.
  /// </summary>
  RectTransform _rectTransform;
  Vector2 _initialSize;
  Vector2 _initialPosition;
  Vector2 _initialPivot;
  /// <summary>
  /// Reference resolution; stays zero when Awake finds no CanvasScaler, and Start then looks again.
  /// </summary>
  Vector2 _design;

  /// <summary>
  /// RawImage and Text fade through a value tween on their color; any other graphic fades with
  /// LeanTween.alpha on the RectTransform.
  /// </summary>
  MaskableGraphic _image;
  float _initialAlpha;

  TransitionType _currentTransition;

  /// <summary>
  /// Both default to false here; subclasses overwrite them before calling base Awake, and Start
  /// reads them.
  /// </summary>
  protected bool _autoStart;
  protected bool _startPositioned;

  /// <summary>
  /// Set by PlayAndDeactivate and cleared only in Deactivate, which only FadeOut(bool) reaches on
  /// completion.
  /// </summary>
  bool _deactivate;

  public virtual void Awake(){
    _rectTransform = GetComponent<RectTransform>();
    _initialSize = _rectTransform.sizeDelta;
    _initialPosition = _rectTransform.anchoredPosition;
    _initialPivot = _rectTransform.pivot;

    // Looks on this object and its ancestors.
    CanvasScaler scaler = GetComponentInParent<CanvasScaler>();
    if (scaler) {
      _design = scaler.referenceResolution;
    }

    _currentTransition = this.TransitionIn;

    _image = GetComponent<MaskableGraphic>();
  }

  public virtual void Start(){
    if (_design == default(Vector2)) {
      CanvasScaler scaler = GetComponentInParent<CanvasScaler>();
      _design = scaler.referenceResolution;
    }

    // With both flags false, as in this base class alone, the dispatch runs but nothing moves or
    // animates.
    Play(_startPositioned, _autoStart);
  }

  /// <summary>
  /// Stops the tweens where they are; the position, scale and alpha are not restored.
  /// </summary>
  public void Clear() {
    if (_rectTransform) {
      LeanTween.cancel(_rectTransform.gameObject);
    }
    if (_image) {
      LeanTween.cancel(_image.gameObject);
    }
  }

  public void Play(){
    Play(true, true);
  }

  /// <summary>
  /// The hide step runs only when the current transition is FadeOut, since only that path completes
  /// into Deactivate.
  /// </summary>
  public void PlayAndDeactivate() {
	  _deactivate = true;
	  Play(true, true);
  }

  /// <summary>
  /// position means move or reset to the start pose first. For FadeIn it picks the start alpha: 0
  /// when positioning, otherwise the current alpha, e.g. 0.4 fades 0.4 to 1. Types without a case
  /// do nothing.
  /// </summary>
  public void Play(bool position, bool autoPlay){
    switch(_currentTransition){
      case TransitionType.SlideInLeft: SlideInLeft(position, autoPlay);break;
      case TransitionType.SlideOutLeft: SlideOutLeft(position, autoPlay);break;
      case TransitionType.SlideInRight: SlideInRight(position, autoPlay);break;
      case TransitionType.SlideInBottom: SlideInBottom(position, autoPlay);break;
      case TransitionType.SlideOutBottom: SlideOutBottom(position, autoPlay);break;
      case TransitionType.SlideInTop: SlideInTop(position, autoPlay);break;
      case TransitionType.SmoothIn: SmoothIn(position, autoPlay); break;
	    case TransitionType.SmoothOut: SmoothOut(autoPlay); break;
	    case TransitionType.FadeIn: FadeIn(position? 0 :  _image.color.a, autoPlay); break;
	    case TransitionType.FadeOut: FadeOut(autoPlay); break;
      case TransitionType.ScaleIn: ScaleIn(position, autoPlay);break;
		default: break;
    }
  }

  /// <summary>
  /// Parameterless forms position and play at once.
  /// </summary>
  public void SlideInRight(){
    SlideInRight(true, true);
  }
  public void SlideInLeft(){
    SlideInLeft(true, true);
  }
  public void SlideInTop(){
    SlideInTop(true, true);
  }
  public void SlideInBottom(){
    SlideInBottom(true, true);
  }
  public void SmoothIn(){
    SmoothIn(true, true);
  }
	public void SmoothOut() {
		SmoothOut(true);
	}

  public void SlideInRight(bool position, bool play){
    if(position && _rectTransform != null){
      // Places the element fully beyond the right edge, e.g. 1920 - 960 + 100*0.5 + 25 = 1035 for a
      // 100 wide centred element.
      _rectTransform.anchoredPosition = new Vector2(_design.x - ScreenX + SizeX + Padding, _initialPosition.y);
    }

    if (!play) return;

    // The callback reads the current color every frame, so only alpha changes and the RGB tint is
    // kept.
    if(_image is RawImage || _image is Text){
      LeanTween.value(_image.gameObject, 0f, 1f, Time).setDelay(Delay).setEase(LeanTweenType.linear).setOnUpdate( (float val) =>{
        Color c = _image.color;
        c.a = val;
        _image.color = c;
      });
    }else{
      LeanTween.alpha(_rectTransform,1.0f,Time).setDelay(Delay).setEase(LeanTweenType.linear);
    }
    // Only the move tween carries Started and Completed, so each event fires once per slide.
    LeanTween.move(_rectTransform, _initialPosition, Time).setDelay(Delay).setEase(TransitionEase).setOnComplete(Completed).setOnStart(Started);

  }

  public void SlideInLeft(bool position, bool play){
    if(position){
      // For example, a left-anchored element 200 wide with pivot x 0.5 starts at -(0 + 100 + 25) =
      // -125.
      _rectTransform.anchoredPosition = new Vector2(-(ScreenX + SizeX + Padding) , _initialPosition.y);
    }

    if (!play) return;

    if(_image is RawImage || _image is Text){
      LeanTween.value(_image.gameObject, 0f, 1f, Time).setDelay(Delay).setEase(LeanTweenType.linear).setOnUpdate( (float val) =>{
        Color c = _image.color;
        c.a = val;
        _image.color = c;
      });
    }else{
      LeanTween.alpha(_rectTransform,1.0f,Time).setDelay(Delay).setEase(LeanTweenType.linear);
    }
    LeanTween.move(_rectTransform, _initialPosition, Time).setDelay(Delay).setEase(TransitionEase).setOnComplete(Completed).setOnStart(Started);
  }

  /// <summary>
  /// position is ignored; the element moves from wherever it is to its initial x minus SizeX and
  /// Padding, e.g. 300 - 100 - 25 = 175, and its fade uses TransitionEase.
  /// </summary>
  public void SlideOutLeft(bool position, bool play){
    if (!play) return;



    Vector2 endPosition = new Vector2(_initialPosition.x - SizeX - Padding, _initialPosition.y);

    if(_image is RawImage || _image is Text){
      LeanTween.value(_image.gameObject, 1f, 0f, Time)
                .setDelay(Delay)
                .setEase(TransitionEase)
                .setOnUpdate((float val) => {
                  Color c = _image.color;
                  c.a = val;
                  _image.color = c;
                });
    }else{
      LeanTween.alpha(_rectTransform, 0.0f, Time).setDelay(Delay).setEase(TransitionEase);
    }
    LeanTween.move(_rectTransform, endPosition, Time).setDelay(Delay).setEase(TransitionEase)
              .setOnComplete(Completed).setOnStart(Started);
  }

  public void SlideInBottom(bool position, bool play){
    if(position) {
      // For example, a bottom-anchored element 80 high with pivot y 0.5 starts at -0 - 40 - 25 =
      // -65.
      _rectTransform.anchoredPosition = new Vector2(_initialPosition.x, -ScreenY - SizeY - Padding);
    }

    if (!play) return;

    if(_image is RawImage || _image is Text){
      LeanTween.value(_image.gameObject, 0f, 1f, Time).setDelay(Delay).setEase(LeanTweenType.linear)
                .setDelay(Delay)
                .setOnUpdate((float val) =>{
                  Color c = _image.color;
                  c.a = val;
                  _image.color = c;
                });
    }else{
      LeanTween.alpha(_rectTransform,1.0f,Time).setDelay(Delay).setEase(LeanTweenType.linear).setDelay(Delay);
    }
    LeanTween.move(_rectTransform, _initialPosition, Time).setDelay(Delay).setEase(TransitionEase).setDelay(Delay).setOnComplete(Completed).setOnStart(Started);
  }

  public void SlideOutBottom(bool position, bool play){

    // Keeps the current x rather than the initial one, and is computed before the play check.
    Vector2 endPosition = new Vector2(_rectTransform.anchoredPosition.x, -ScreenY - SizeY - Padding);

    if (!play) return;

    if(_image is RawImage || _image is Text){
      LeanTween.value(_image.gameObject, 1f, 0f, Time).setDelay(Delay).setEase(LeanTweenType.linear)
                .setDelay(Delay)
                .setOnUpdate((float val) =>{
                  Color c = _image.color;
                  c.a = val;
                  _image.color = c;
                });
    }else{
      LeanTween.alpha(_rectTransform,0.0f,Time).setDelay(Delay).setEase(LeanTweenType.linear);
    }
    LeanTween.move(_rectTransform, endPosition, Time).setDelay(Delay).setEase(TransitionEase).setOnComplete(Completed).setOnStart(Started);
  }

  public void SlideInTop(bool position, bool play){
    if(position) {
      // For example, with a design height of 1080, a top anchor and SizeY 40, this gives 1080 -
      // 1080 + 40 + 25 = 65.
      _rectTransform.anchoredPosition = new Vector2(_initialPosition.x, _design.y - ScreenY + SizeY + Padding);
    }

    if (!play) return;

    if(_image is RawImage || _image is Text){
      LeanTween.value(_image.gameObject, 0f, 1f, Time).setDelay(Delay).setEase(LeanTweenType.linear)
                .setOnUpdate((float val) =>{
                  Color c = _image.color;
                  c.a = val;
                  _image.color = c;
                });
    }else{
      LeanTween.alpha(_rectTransform,1.0f,Time).setDelay(Delay).setEase(LeanTweenType.linear);
    }
    LeanTween.move(_rectTransform, _initialPosition, Time).setDelay(Delay).setEase(TransitionEase).setOnComplete(Completed).setOnStart(Started);
  }

  /// <summary>
  /// Play has no case for this type, so it runs only when called directly. The end y ignores the
  /// anchor, e.g. 1080 + 40 + 25 = 1145.
  /// </summary>
  public void SlideOutTop(bool position, bool play){

    Vector2 endPosition = new Vector2(_rectTransform.anchoredPosition.x, _design.y + SizeY + Padding);

    if (!play) return;

    if(_image is RawImage || _image is Text){
      LeanTween.value(_image.gameObject, 1f, 0f, Time).setDelay(Delay).setEase(LeanTweenType.linear)
                .setOnUpdate((float val) =>{
                  Color c = _image.color;
                  c.a = val;
                  _image.color = c;
                });
    }else{
      LeanTween.alpha(_rectTransform,0.0f,Time).setDelay(Delay).setEase(LeanTweenType.linear);
    }
    LeanTween.move(_rectTransform, endPosition, Time).setDelay(Delay).setEase(TransitionEase).setOnComplete(Completed).setOnStart(Started);
  }

  /// <summary>
  /// position is ignored. The alpha is zeroed before fading, so the graphic starts hidden even if
  /// it was visible.
  /// </summary>
  public void SmoothIn(bool position, bool play){
    if (!play) return;

    if(fadeToo){
      Alpha(0f);

      if(_image is RawImage || _image is Text){
        LeanTween.value(_image.gameObject, 0f, 1f, Time).setDelay(Delay).setEase(LeanTweenType.linear)
                  .setOnUpdate((float val) =>{
                    Color c = _image.color;
                    c.a = val;
                    _image.color = c;
                  });
      }else{
        LeanTween.alpha(_rectTransform,1.0f,Time);
      }
    }
    // The scale is reset first, so every run grows from scaleStart, and z is forced to 1.
    _rectTransform.localScale = new Vector3(scaleStart, scaleStart, 1);
    LeanTween.scale(_rectTransform, new Vector3(scaleEnd, scaleEnd, 1), Time).setDelay(Delay).setEase(TransitionEase).setOnComplete(Completed).setOnStart(Started);
  }

  public void SmoothOut(bool play){
    if (!play) return;

    if(fadeToo){
      if(_image is RawImage || _image is Text){
        LeanTween.value(_image.gameObject, 1f, 0f, Time).setDelay(Delay).setEase(LeanTweenType.linear)
                  .setOnUpdate((float val) =>{
                    Color c = _image.color;
                    c.a = val;
                    _image.color = c;
                  });
      }else{
        LeanTween.alpha(_rectTransform,0.0f,Time);
      }
    }
    // Out runs SmoothIn's scale backwards, from scaleEnd down to scaleStart.
    _rectTransform.localScale = new Vector3(scaleEnd, scaleEnd, 1);
    LeanTween.scale(_rectTransform, new Vector3(scaleStart, scaleStart, 1), Time).setDelay(Delay).setEase(TransitionEase).setOnComplete(Completed).setOnStart(Started);
  }

  /// <summary>
  /// Completion goes to Deactivate instead of Completed, so OnTransitionEnded is not raised, and no
  /// ease is set.
  /// </summary>
  public void FadeOut(bool play){
    if (!play) return;

    if(_image is RawImage || _image is Text){
      LeanTween.value(_image.gameObject, 1f, 0f, Time).setDelay(Delay).setOnUpdate((float val) =>{
        Color c = _image.color;
        c.a = val;
        _image.color = c;
      }).setOnComplete(Deactivate);
    }else{
      LeanTween.alpha(_rectTransform, 0f, Time).setDelay(Delay).setOnComplete(Deactivate);
    }
  }

  /// <summary>
  /// Hides the object only when PlayAndDeactivate armed it, clearing the flag first so each arming
  /// acts once.
  /// </summary>
  private void Deactivate(){
	  if (_deactivate) {
		  _deactivate = false;
		  gameObject.SetActive(false);
	  }
  }

  /// <summary>
  /// Fade with a custom duration; it has no play flag and no completion callback, and it never
  /// deactivates.
  /// </summary>
  public void FadeOut(float time){
    if(_image is RawImage || _image is Text){
      LeanTween.value(_image.gameObject, 1f, 0f, time).setDelay(Delay).setOnUpdate((float val) => {
        Color c = _image.color;
        c.a = val;
        _image.color = c;
      });
    }else{
      LeanTween.alpha(_rectTransform, 0.0f, time).setDelay(Delay);
    }
  }

  public void ScaleIn(bool hidefirst, bool play){
    if (!play) return;

    // Hiding needs a CanvasGroup on the element; without one it stays visible at scaleStart during
    // the Delay.
    if(hidefirst){
      CanvasGroup group = _rectTransform.GetComponent<CanvasGroup>();
      if(group){
        group.alpha = 0;
      }
    }
    _rectTransform.localScale = new Vector3(scaleStart, scaleStart, 1);
    // onStart restores the group's alpha once the Delay ends, so the element appears exactly as it
    // starts growing.
    LeanTween.scale(_rectTransform, new Vector3(scaleEnd, scaleEnd, 1), Time).setDelay(Delay).setEase(TransitionEase).setOnComplete(Completed).setOnStart(()=>{
      CanvasGroup group = _rectTransform.GetComponent<CanvasGroup>();
      if(group){
        group.alpha = 1;
      }
      Started();
    });
  }

  public void FadeIn(float starValue, bool play) {
    // Runs even when play is false, so Play(true, false) leaves the graphic invisible, ready for a
    // later fade.
    Alpha(starValue);
    
    if (!play) return;

    if(_image is RawImage || _image is Text){
      LeanTween.value(_image.gameObject, starValue, 1f, Time).setDelay(Delay).setOnUpdate((float val) => {
        Color c = _image.color;
        c.a = val;
        _image.color = c;
      });
    }else{
      LeanTween.alpha(_rectTransform, 1.0f, Time).setDelay(Delay);
    }
  }

  /// <summary>
  /// Restores the inspector's type after SetTransition changed it.
  /// </summary>
  public void SetTransitionIn(){
    _currentTransition = this.TransitionIn;
  }

  public void SetTransition(TransitionType type) {
    _currentTransition = type;
  }

  public void Alpha(float value) {
    // Rebuilds the color so only alpha changes.
    _image.color = new Color(_image.color.r, _image.color.g, _image.color.b, value);
  }

  void Started() {
    if (OnTransitionStarted != null) {
      OnTransitionStarted.Invoke();
    }
  }

  void Completed() {
    if (OnTransitionEnded != null) {
      OnTransitionEnded.Invoke();
    }
  }

  public void Pause(){
    LeanTween.pause(gameObject);
  }
}
