using System;

namespace MonoTouch.Design
{
	/// <summary>
	/// An object drawn in place of another; it keeps the type and object it stands for.
	/// </summary>
	public interface IPlaceholder
	{
		Type ActualType { get; }
		object ActualObject { get; }
	}
}
