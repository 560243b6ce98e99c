/*
 * Wraps an unsigned 32-bit value in a struct named size_t.
 */
namespace FFmpeg.AutoGen
{
    public struct size_t
    {
        public uint value;
    }
}
