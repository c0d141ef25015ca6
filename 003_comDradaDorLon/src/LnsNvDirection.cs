/*
 * Defines two direction values, 0 and 1, each with several alias names.
 */
namespace com.DradaDor.Lon
{
    public enum LnsNvDirection
    {
        NvDirectionInput = 0,
        NvDirectionOutput = 1,
        /// <summary>
        /// Aliases share one value, so ToString may return any name in the group.
        /// </summary>
        NetworkInput = NvDirectionInput, Input = NvDirectionInput, eLnsInput = NvDirectionInput, LNV_INPUT = NvDirectionInput,
        Out = NvDirectionOutput, Output = NvDirectionOutput, eLnsOutput = NvDirectionOutput, LNV_OUTPUT = NvDirectionOutput
    }
}
