/// <summary>
/// Transition kinds: slides, smooth transitions, fades and scales, in or out.
/// </summary>
public enum TransitionType
{
	SlideInRight,
    SlideInLeft,
	SlideInBottom,
	SlideOutBottom,
	SlideInTop,
	SmoothIn,
	SmoothOut,
	FadeIn,
    FadeOut,
    SlideOutLeft,
    ScaleIn,
    ScaleOut
}
