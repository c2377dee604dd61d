/*
 * Combinable table-creation options. AllImplicit is 3, which is ImplicitPK and ImplicitIndex
 * together.
 */
using System;

using System.Linq.Expressions;

namespace SQLite
{
    [Flags]
    public enum CreateFlags
    {
        None = 0,
        ImplicitPK = 1,
        ImplicitIndex = 2,
        AllImplicit = 3,
        AutoIncPK = 4
    }
}
