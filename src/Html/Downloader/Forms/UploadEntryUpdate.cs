/*
 * Flags marking changed parts of an upload entry; with no Index bit, Info is 15 and Dynamic 56,
 * and both contain Progress (8).
 */
using System;

namespace Html.Downloader.Forms
{
   [Flags]
   public enum UploadEntryUpdate
   {
      None = 0,
      Name = 1 << 0,
      Status = 1 << 1,
      Size = 1 << 2,
      Progress = 1 << 3,
      Speed = 1 << 4,
      Estimation = 1 << 5,
      Info = Name | Status | Size | Progress,
      Dynamic = Progress | Speed | Estimation
   }
}
