// Stands in for the namespace Net.System of an outside library that IAPManager imports
// (`using Net.System;`). IAPManager uses no name from it, so nothing else is declared here; the one
// type below only makes the namespace exist in this assembly.
namespace Net.System
{
    internal static class NamespaceMarker
    {
    }
}
