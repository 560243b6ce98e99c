// Stand-in library root: the folders beside this file hold the stand-ins, one library a folder (README lists them).
namespace Stubs { internal static class Placeholder { } }
