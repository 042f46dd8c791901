using System;

namespace MDownloader.Aspects
{
	/// <summary>
	/// Marks a property as expected not to be null; it checks nothing.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Parameter)]
	public sealed class NotNullAttribute : Attribute
	{
	}
}
