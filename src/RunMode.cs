public struct RunMode
{
    // Set by the start's -batch switch: batch mode never waits for a key and needs no console.
    public static bool Batch;

    public bool IsBatch()
    {
        return Batch;
    }
}
