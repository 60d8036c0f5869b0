/*
 * Attribute that carries a display name string, set once through its constructor.
 */
using System;

public class DisplayNameUniversalAttribute : Attribute
{
	public string DisplayName { get; private set; }

	public DisplayNameUniversalAttribute(string displayName)
	{
		DisplayName = displayName;
	}
}
