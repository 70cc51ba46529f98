/// <summary>
/// Supplies an IOperationHandle through which callers reach an operation's state and completion.
/// </summary>
internal interface IResultProvider
{
    IOperationHandle GetHandle();
}
