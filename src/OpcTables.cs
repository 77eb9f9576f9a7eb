/*
 * Shares three static string-to-int maps, which stay null until some code assigns them.
 */
using System.Collections.Generic;

internal class OpcTables
{
    internal static Dictionary<string, int> Table1;

    internal static Dictionary<string, int> Table2;

    internal static Dictionary<string, int> Table3;
}
