/*
 * Combinable database open flags. ProtectionCompleteUntilFirstUserAuthentication equals the two
 * Protection flags before it combined, so a HasFlag check for either of them also succeeds on it.
 */
using System;
using System.Linq.Expressions;

namespace SQLite
{
    [Flags]
    public enum SQLiteOpenFlags
    {
        ReadOnly = 1,
        ReadWrite = 2,
        Create = 4,
        NoMutex = 32768,
        FullMutex = 65536,
        SharedCache = 131072,
        PrivateCache = 262144,
        ProtectionComplete = 1048576,
        ProtectionCompleteUnlessOpen = 2097152,
        ProtectionCompleteUntilFirstUserAuthentication = 3145728,
        ProtectionNone = 4194304
    }
}
