/*
 * Supplies the application icon, exposed through IIconProvider, by extracting the icon associated
 * with the running executable.
 */
using Draridex.Commons.Aspects.WinForms.TaskbarIcon;
using System.Drawing;
using System.Windows.Forms;

namespace Html.Downloader
{
   public static class ResourceInfo
   {
      public sealed class Provider : IIconProvider
      {
         public Icon Provide()
         {
            return Icon.ExtractAssociatedIcon(Application.ExecutablePath);
         }
      }
   }
}
