/*
 * Loads icons and images from an assembly's embedded resources. It picks the first resource whose
 * name ends with "." plus the pointcut name and returns null when none matches.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Draridex.Commons.Resources.Embedded {
    public sealed class EmbeddedResourceService : IResourceService {
        private Assembly assembly;
        public EmbeddedResourceService(Assembly assembly) {
            this.assembly = assembly;
        }
        #region IResourceService
        public Icon GetIcon(ResourcePointcut pointcut) {
            var query = from resource in assembly.GetManifestResourceNames()
                        where resource.EndsWith("." + pointcut.Name)
                        select resource;
            String fullPath = query.FirstOrDefault();
            if(fullPath == null) {
                return null;
            }
            using(Stream stream = assembly.GetManifestResourceStream(fullPath)) {
                return new Icon(stream);
            }
        }
        public Image GetImage(ResourcePointcut pointcut) {
            var query = from resource in assembly.GetManifestResourceNames()
                        where resource.EndsWith("." + pointcut.Name)
                        select resource;
            String fullPath = query.FirstOrDefault();
            if(fullPath == null) {
                return null;
            }
            using(Stream stream = assembly.GetManifestResourceStream(fullPath)) {
                // The image is decoded from an in-memory copy that is left undisposed, because
                // GDI+ needs its source stream for the image's lifetime while the resource stream
                // is closed here. Position is reset because CopyTo leaves it at the end.
                MemoryStream memory = new MemoryStream();
                stream.CopyTo(memory);
                memory.Position = 0;
                return Image.FromStream(memory);
            }
        }
        public Image GetImage(ResourcePointcut pointcut, Int32 width, Int32 height) {
            // Scales the loaded image to width by height pixels through the Bitmap constructor.
            return new Bitmap(GetImage(pointcut), width, height);
        }
        #endregion
    }
}
