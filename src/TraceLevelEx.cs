/*
 * Trace levels as single-bit flags that combine with bitwise OR; Error is an alias of ERROR.
 */
using System;

namespace CaoProv.Amazon.AWSS3 {
    /// <summary>
    /// トレースレベルを定義する列挙型
    /// </summary>
    [Flags()]
    public enum TraceLevelEx : short {
        FUNCTION_START_END = 0x10,
        PERFORMANCE = 0x8,
        TRACE = 0x4,
        WARNING = 0x2,
        ERROR = 0x1,
        Error = ERROR,
        TokuiInfo = 0x20,
        TokuiWarning = 0x40
    };
}
