/*
 * Read-only repository over an assembly's embedded resources, matched by a name suffix of "." plus
 * the pointcut name. There are never copies, and reverting or writing throws
 * NotSupportedException.
 */
using System;
using System.Linq;
using System.Reflection;
using System.IO;

namespace Draridex.Commons.Repository.Impl {
    public sealed class AssemblyRepositoryService : IRepositoryService {
        private Assembly assembly;
        public AssemblyRepositoryService(Assembly assembly) {
            this.assembly = assembly;
        }
        #region IRepositoryService
        public Boolean Exists(RepositoryPointcut pointcut) {
            var names = from name in assembly.GetManifestResourceNames() where name.EndsWith("." + pointcut.Name) select name;
            return names.Any();
        }
        public Boolean HasCopy(RepositoryPointcut pointcut) {
            return false;
        }
        public void Revert(RepositoryPointcut pointcut) {
            throw new NotSupportedException();
        }
        public Stream GetReadStream(RepositoryPointcut pointcut) {
            var names = from name in assembly.GetManifestResourceNames() where name.EndsWith("." + pointcut.Name) select name;
            // When several resources match, the first in GetManifestResourceNames order is opened.
            // When none match, First throws InvalidOperationException, so Exists should be checked
            // first.
            return assembly.GetManifestResourceStream(names.First());
        }
        public Stream GetWriteStream(RepositoryPointcut pointcut) {
            throw new NotSupportedException();
        }
        #endregion
    }
}
