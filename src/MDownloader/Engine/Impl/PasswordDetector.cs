/*
 * Reports whether archive data is password protected by reading flag bits from its header.
 * IsProtected classifies the data by its leading bytes and hands it to the reader for that type;
 * unknown data reports false.
 */
using System;
using System.Linq;

namespace MDownloader.Engine.Impl
{
	internal sealed class PasswordDetector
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

		public bool IsProtected(byte[] data)
		{
			var type = Classify(data);
			switch (type)
			{
				case PackageType.Rar:
					return IsProtectedRarArchive(data);
				case PackageType.Zip:
					return IsProtectedZipArchive(data);
				case PackageType.Seven:
					return IsProtectedSevenArchive(data);
				default:
					return false;
			}
		}

		private PackageType Classify(byte[] data)
		{
			if (data.Take(mark_rar.Length).SequenceEqual(mark_rar))
				return PackageType.Rar;

			if (data.Take(mark_zip.Length).SequenceEqual(mark_zip))
				return PackageType.Zip;

			return PackageType.Unknown;
		}

		private bool IsProtectedRarArchive(byte[] data)
		{
			// Bytes 10 and 11 give head_flags and bytes 12 and 13 give head_size, each read low
			// byte first: 0x0D followed by 0x00 gives 13.
			int high = data[11];
			int low = data[10];
			int head_flags = high * 256 + low;

			high = data[13];
			low = data[12];
			int head_size = high * 256 + low;

			// The file flags follow the first header at 7 + head_size + 3 and + 4, which is bytes
			// 23 and 24 when head_size is 13; data must reach those bytes or indexing throws.
			int high2 = data[7 + head_size + 4];
			int low2 = data[7 + head_size + 3];
			int file_flags = high2 * 256 + low2;

			var protect = ((head_flags & 0x80) | (file_flags & 0x4)) > 0;
			return protect;
		}

		private bool IsProtectedZipArchive(byte[] data)
		{
			// The flags come from bytes 6 and 7, low byte first, and bit 1 set means protected; a
			// zip match needs only 4 bytes, but this read needs 8.
			int high = data[7];
			int low = data[6];
			int flags = high * 256 + low;

			bool protect = (flags & 1) > 0;
			return protect;
		}

		private bool IsProtectedSevenArchive(byte[] data)
		{
			ulong value = GetUInt64(data, 12);
			return false;
		}

		private ulong GetUInt64(byte[] data, ulong offset)
		{
			ulong digits = 0;

			for (int i = 7; i >= 0; i--)
			{
				digits = (digits * 256) | data[offset + (ulong)i];
			}

			return digits;
		}
	}
}
