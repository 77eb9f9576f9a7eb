// Part of the module library's stand-in (see HART_MF_NET.cs): the names of HART engineering unit
// codes that GetUnitFromCode writes.
using System.Collections.Generic;

public static class HartUnits
{
    private static readonly Dictionary<byte, string> names = new Dictionary<byte, string>
    {
        { 1, "inH2O" }, { 2, "inHg" }, { 3, "ftH2O" }, { 4, "mmH2O" }, { 5, "mmHg" }, { 6, "psi" },
        { 7, "bar" }, { 8, "mbar" }, { 9, "g/cm2" }, { 10, "kg/cm2" }, { 11, "Pa" }, { 12, "kPa" },
        { 13, "torr" }, { 14, "atm" }, { 32, "degC" }, { 33, "degF" }, { 34, "degR" }, { 35, "K" },
        { 36, "mV" }, { 37, "Ohm" }, { 38, "Hz" }, { 39, "mA" }, { 40, "gal" }, { 41, "L" },
        { 44, "ft" }, { 45, "m" }, { 47, "in" }, { 48, "cm" }, { 49, "mm" }, { 50, "min" },
        { 51, "s" }, { 52, "h" }, { 53, "d" }, { 57, "%" }, { 58, "V" }, { 59, "pH" },
        { 60, "g" }, { 61, "kg" }, { 250, "Not Used" }, { 251, "None" },
    };

    /// <summary>
    /// null for a code the table does not hold.
    /// </summary>
    public static string Name(byte code)
    {
        string name;
        return names.TryGetValue(code, out name) ? name : null;
    }
}
