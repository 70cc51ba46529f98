/// <summary>
/// Handle to an operation that callers can flush, poll for completion, or query for its state.
/// </summary>
internal interface IOperationHandle
{
    void Flush();

    object GetState();

    bool IsCompleted();
}
