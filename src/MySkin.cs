public enum EInputType
{
	Auto,
	Mouse,
	Touch,
	InputManager
}
public enum EScrollType
{
	Hidden,
	Scroll,
	Auto
}
enum InteractionState
{
	Normal = 0,
	Hover = 1
}
enum Axis
{
	/// <summary>
	/// Null is the default value of an unset Axis.
	/// </summary>
	Null,
	Horizontal,
	Vertical
}
/// <summary>
/// The tag bytes that HTMLElement.Tag hands out.
/// </summary>
static class TAGS
{
	internal const byte BODY = 1;
	internal const byte DIV = 5;
	internal const byte INNERTEXT = 15;
}
