// kControlRect culls children against the container's rect, kPixelPerfect clips them in a GUI
// group, kScreenRect culls only against the screen.
public enum ClipMode
{
	kControlRect,
	kPixelPerfect,
	kScreenRect
}
