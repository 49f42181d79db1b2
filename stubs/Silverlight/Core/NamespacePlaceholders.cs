// Stand-in for one Silverlight type in each of System.Windows.Ink, .Documents and .Media.Effects, namespaces the project imports without using (headless).
namespace System.Windows.Ink
{
    public sealed class DrawingAttributes : DependencyObject
    {
    }
}

namespace System.Windows.Documents
{
    public abstract class TextElement : DependencyObject
    {
    }
}

namespace System.Windows.Media.Effects
{
    public abstract class Effect : DependencyObject
    {
    }
}
