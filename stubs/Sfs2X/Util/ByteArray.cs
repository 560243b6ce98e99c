// Stand-in for Sfs2X.Util.ByteArray: a byte buffer carried as an SFSObject value.
namespace Sfs2X.Util
{
    public class ByteArray
    {
        public ByteArray(byte[] buf)
        {
            Bytes = buf ?? new byte[0];
        }

        public byte[] Bytes { get; }
        public int Length => Bytes.Length;
    }
}
