// Stand-in for Sfs2X.Entities.Data.SFSDataType: the type codes of the values an SFSObject/SFSArray holds.
namespace Sfs2X.Entities.Data
{
    public enum SFSDataType
    {
        NULL = 0,
        BOOL = 1,
        INT = 4,
        LONG = 5,
        FLOAT = 6,
        DOUBLE = 7,
        UTF_STRING = 8,
        BYTE_ARRAY = 10,
        SFS_ARRAY = 17,
        SFS_OBJECT = 18,
    }
}
