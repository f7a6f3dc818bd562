// Stand-in replacement of the third-party Ragnarok library, written from the project's callers.
using System;

namespace Ragnarok.Shogi
{
    /// <summary>
    /// Extra options for adding a move to a move tree (the callers pass None only).
    /// </summary>
    [Flags]
    public enum MoveExFlags
    {
        None = 0,
    }
}
