using System;
using System.IO;

namespace Draridex.Commons.Repository {
    /// <summary>
    /// Named data streams with a backup copy of the last version.
    /// </summary>
    public interface IRepositoryService {
        Boolean Exists(RepositoryPointcut pointcut);
        Boolean HasCopy(RepositoryPointcut pointcut);
        void Revert(RepositoryPointcut pointcut);
        Stream GetReadStream(RepositoryPointcut pointcut);
        Stream GetWriteStream(RepositoryPointcut pointcut);
    }
}
