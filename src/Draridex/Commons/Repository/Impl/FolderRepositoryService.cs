/*
 * Stores each pointcut as a file named after it in one folder, with a backup beside it that has
 * ".cpy" appended, so "a.xml" is backed up as "a.xml.cpy". Opening for write first copies any
 * existing file to the backup. Revert copies the backup back over the file and deletes it, and
 * reading restores a missing file from its backup.
 */
using System;
using System.IO;
using Draridex.Commons.Extensions;

namespace Draridex.Commons.Repository.Impl {
    public sealed class FolderRepositoryService : IRepositoryService {
        private const String CopyExtension = ".cpy";
        private String folder;
        public FolderRepositoryService(String folder) {
            this.folder = folder;
        }
        #region IRepositoryService
        public Boolean Exists(RepositoryPointcut pointcut) {
            return File.Exists(Path.Combine(folder, pointcut.Name));
        }
        public Boolean HasCopy(RepositoryPointcut pointcut) {
            return File.Exists(Path.Combine(folder, GetCopyNameOf(pointcut)));
        }
        public void Revert(RepositoryPointcut pointcut) {
            using(FileStream sourceStream = new FileStream(Path.Combine(folder, GetCopyNameOf(pointcut)), FileMode.Open))
            using(FileStream destinationStream = new FileStream(Path.Combine(folder, pointcut.Name), FileMode.Create)) {
                sourceStream.CopyTo(destinationStream, progress => {}, bytes => {});
            }
            File.Delete(Path.Combine(folder, GetCopyNameOf(pointcut)));
        }
        public Stream GetReadStream(RepositoryPointcut pointcut) {
            // The backup is kept after restoring, so a later Revert still works.
            if(!Exists(pointcut) && File.Exists(Path.Combine(folder, GetCopyNameOf(pointcut)))) {
                CreateOriginal(pointcut);
            }
            return new FileStream(Path.Combine(folder, pointcut.Name), FileMode.Open);
        }
        public Stream GetWriteStream(RepositoryPointcut pointcut) {
            if(Exists(pointcut)) {
                // The copy overwrites any older backup, so only the content from before the latest
                // write is kept. For example, writing v2 over v1 backs up v1, and writing v3 then
                // backs up v2.
                CreateCopy(pointcut);
            }
            // FileMode.Create truncates the file, which is why the backup has to be taken first.
            return new FileStream(Path.Combine(folder, pointcut.Name), FileMode.Create);
        }
        #endregion
        private void CreateCopy(RepositoryPointcut pointcut) {
            using(FileStream sourceStream = new FileStream(Path.Combine(folder, pointcut.Name), FileMode.Open))
            using(FileStream destinationStream = new FileStream(Path.Combine(folder, GetCopyNameOf(pointcut)), FileMode.Create)) {
                sourceStream.CopyTo(destinationStream, progress => {}, bytes => {});
            }
        }
        private void CreateOriginal(RepositoryPointcut pointcut) {
            using(FileStream sourceStream = new FileStream(Path.Combine(folder, GetCopyNameOf(pointcut)), FileMode.Open))
            using(FileStream destinationStream = new FileStream(Path.Combine(folder, pointcut.Name), FileMode.Create)) {
                sourceStream.CopyTo(destinationStream, progress => {}, bytes => {});
            }
        }
        private String GetCopyNameOf(RepositoryPointcut pointcut) {
            return (pointcut.Name + CopyExtension);
        }
    }
}
