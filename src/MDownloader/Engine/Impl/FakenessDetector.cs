/*
 * Flags data whose extension names an archive type while its leading bytes match none of the
 * archive marks. IsSuspected returns false for any recognized type and otherwise checks the
 * extension.
 */
using System.Linq;

namespace MDownloader.Engine.Impl
{
	internal sealed class FakenessDetector
	{
		private enum PackageType
		{
			Unknown = 0,
			Rar = 1,
			Zip = 2,
			Seven = 3
		}

		private static readonly byte[] mark_rar = { 0x52, 0x61, 0x72, 0x21, 0x1A, 0x07, 0x00 };
		private static readonly byte[] mark_zip = { 0x50, 0x4B, 0x03, 0x04 };
		private static readonly byte[] mark_7z = { 0x37, 0x7A, 0xBC, 0xAF, 0x27, 0x1C };

		public bool IsSuspected(byte[] data, string extension)
		{
			// The extension must match exactly, with the leading dot and in lower case: '.rar'
			// matches, but 'rar' and '.RAR' do not.
			var exts = new string[] { ".rar", ".zip", ".7z"  };
			
			var type = this.Classify(data);
			switch (type)
			{
				case PackageType.Rar:
				case PackageType.Zip:
				case PackageType.Seven:
					return false;
				default:
					return exts.Contains(extension);
			}
		}

		private PackageType Classify(byte[] data)
		{
			// When data is shorter than a mark, Take yields fewer bytes and SequenceEqual fails,
			// so short data falls through to Unknown.
			if (data.Take(mark_rar.Length).SequenceEqual(mark_rar))
				return PackageType.Rar;

			if (data.Take(mark_zip.Length).SequenceEqual(mark_zip))
				return PackageType.Zip;

			if (data.Take(mark_7z.Length).SequenceEqual(mark_7z))
				return PackageType.Seven;

			return PackageType.Unknown;
		}
	}
}
