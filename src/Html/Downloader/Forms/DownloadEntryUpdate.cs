/*
 * Flags marking which parts of a download entry changed; the composites Info (31) and Dynamic
 * (112) both contain Progress (16).
 */
using System;

namespace Html.Downloader.Forms
{
   [Flags]
   public enum DownloadEntryUpdate
   {
      None = 0,
      Index = 1 << 0,
      Name = 1 << 1,
      Status = 1 << 2,
      Size = 1 << 3,
      Progress = 1 << 4,
      Speed = 1 << 5,
      Estimation = 1 << 6,
      Info = Index | Name | Status | Size | Progress,
      Dynamic = Progress | Speed | Estimation
   }
}
