/*
 * Byte-sized enum with two modes: _smInsert is 0, _smPost 1.
 */
using Borland.Delphi;

namespace JallaRel.Odac;

[TUnitName("JallaRel.Odac.OraServices")]
public enum _TSequenceMode : byte
{
    _smInsert,
    _smPost
}
