/*
 * Holds compile-time string constants that name the export assembly, product, description, build
 * configuration and resource base, plus the design assembly's strong-name reference; no instance
 * is needed to read them.
 */
using System;

internal class AssemblyRef
{
    public const string BaseResourceName = "Infragistics.Win.UltraWinGrid.ExcelExport.strings";

    #region Constants
    internal const string AssemblyPrefix = "Infragistics";
    internal const string DesignAssemblyPrefix = "Infragistics";
    /// <summary>
    /// Concatenating constants yields a constant, so this full identity (name, version, culture,
    /// public key token) can be used in attribute arguments.
    /// </summary>
    public const string Design = AssemblyPrefix + ".Win.v22.2.Design, Version=22.2.20222.49"
                                     + ", Culture=neutral, PublicKeyToken="
                                     + "7dd5c3163f2cd0cb";

    internal const string AssemblyName = "Infragistics.Win.UltraWinGrid.ExcelExport.v22.2";

    internal const string AssemblyProduct = AssemblyPrefix + ".Win.UltraWinGrid.ExcelExport";

    internal const string AssemblyDescriptionBase = "Infragistics UltraWinGrid Excel Export class library";

    internal const string Configuration = "Release";

    internal const string ProductTitleSuffix = "";
    #endregion //Constants
}
