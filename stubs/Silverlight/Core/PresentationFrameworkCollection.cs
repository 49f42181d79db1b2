// Stand-in for Silverlight's System.Windows.PresentationFrameworkCollection<T>, the base of its typed collections (headless).
using System.Collections.ObjectModel;

namespace System.Windows
{
    public abstract class PresentationFrameworkCollection<T> : Collection<T>
    {
    }
}
