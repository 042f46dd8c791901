/*
 * Bit flags for GetSimilarItems: All is Name | Size (value 3), and None sets neither bit.
 */
using System;

namespace Html.Downloader.Engine
{
	[Flags]
	public enum ItemSimilarityMode
	{
		None = 0x00,
		Name = 0x01,
		Size = 0x02,
		All = Name | Size
	}
}
