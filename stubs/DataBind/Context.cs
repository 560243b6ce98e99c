// Stand-in for Slash.Unity.DataBind.Core.Data.Context: the base of the project's data contexts (their Property fields are the data).
namespace Slash.Unity.DataBind.Core.Data
{
    public abstract class Context
    {
    }
}
