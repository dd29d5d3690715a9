// Stand-in for the AndroidStatusBar plug-in (the phone's status and navigation bars). Only what src/ calls.
// Plain: it keeps the states set.
public static class AndroidStatusBar
{
	public enum States { Visible, TranslucentOverContent, Hidden }

	public static States statusBarState { get; set; }
	public static States navigationBarState { get; set; }
}
