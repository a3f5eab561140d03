/*
 * Bit flags for map SDKs. All sets both bits (value 3).
 */
using System;

namespace PelraRio.Common.Models.Mapping;

[Flags]
public enum MapSdk
{
    Esri = 1 << 0,
    Google = 1 << 1,
    All = Esri | Google,
}
