namespace Refrigerator
{
    /// <summary>
    /// The states of a refrigerator (data type EnumRefrigeratorState). The model's EnumStrings, which would name its
    /// values, are not part of the sources, so no value is named here; a value is its number.
    /// </summary>
    public enum EnumRefrigeratorState
    {
    }
}
