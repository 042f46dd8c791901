/*
 * Marks a class for ClassificationService to create when it scans this assembly.
 */
using System;

namespace Html.Downloader.Engine.Classifying
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	public sealed class ClassificatorAttribute : Attribute
	{
	}
}
