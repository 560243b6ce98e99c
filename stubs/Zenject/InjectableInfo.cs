// Stand-in for Zenject.InjectableInfo: what one injected member needs (src/Zenject only holds lists of it).
namespace Zenject
{
    public class InjectableInfo
    {
    }
}
