/// <summary>
/// Three fade states, where Default is zero, so an unset value reads as Default.
/// </summary>
enum FadeState { Default, FadeIn, FadeOut }
