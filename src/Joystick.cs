/// <summary>
/// Declares two enums with three members each, numbered from zero.
/// </summary>
public enum AxisOptions
{
	Both,
	Horizontal,
	Vertical
}

public enum JoystickType
{
	Fixed,
	Floating,
	Dynamic
}
