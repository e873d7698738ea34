using System;

namespace JallaRel.Oracle
{
    /// <summary>
    /// reserved
    /// </summary>
    [Flags()]
    internal enum JallaRel1Oraclen
    {
        /// <summary>
        /// reserved
        /// </summary>
        a  = 0x00,
        /// <summary>
        /// reserved
        /// </summary>
        b  = 0x01,
        /// <summary>
        /// reserved
        /// </summary>
        c  = 0x02,
        /// <summary>
        /// reserved
        /// </summary>
        d  = 0x08,
        /// <summary>
        /// reserved
        /// </summary>
        e  = 0x10,
        /// <summary>
        /// reserved
        /// </summary>
        f  = 0x20,
        /// <summary>
        /// reserved
        /// </summary>
        g  = 0x40,
        /// <summary>
        /// reserved
        /// </summary>
        h = 0x80,
        /// <summary>
        /// reserved
        /// </summary>
        i = 0x100,
        /// <summary>
        /// reserved
        /// </summary>
        j = 0x400
    }
}
