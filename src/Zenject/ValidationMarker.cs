/*
 * Records the Type given at construction; MarkedType can be read publicly but set only inside the
 * class.
 */
namespace Zenject
{
    public class ValidationMarker
    {
        public ValidationMarker(System.Type markedType)
        {
            MarkedType = markedType;
        }

        public System.Type MarkedType
        {
            get;
            private set;
        }
    }
}
