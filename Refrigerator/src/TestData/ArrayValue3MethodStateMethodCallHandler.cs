namespace TestData
{
    #region Using Directives
    using System;
    using Opc.Ua;
    #endregion

    /// <summary>
    /// Handles a call of an ArrayValue3 method: it gets the three input arrays and sets the three output arrays.
    /// </summary>
    public delegate ServiceResult ArrayValue3MethodStateMethodCallHandler(
        ISystemContext context,
        MethodState method,
        NodeId objectId,
        Variant[] VariantIn,
        Int32[] EnumerationIn,
        ExtensionObject[] StructureIn,
        ref Variant[] VariantOut,
        ref Int32[] EnumerationOut,
        ref ExtensionObject[] StructureOut);
}
