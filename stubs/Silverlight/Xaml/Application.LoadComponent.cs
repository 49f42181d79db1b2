// Stand-in for Silverlight's Application.LoadComponent: reads a component's embedded .xaml into it (headless).
using System.Reflection;
using System.Windows.Markup;
using System.Xml.Linq;

namespace System.Windows
{
    public partial class Application
    {
        // resourceLocator is "/<AssemblyName>;component/<path>.xaml"; the build embeds each .xaml under <path>.xaml.
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            string uri = resourceLocator.OriginalString;
            int split = uri.IndexOf(";component/", StringComparison.OrdinalIgnoreCase);
            string assemblyName = uri.Substring(0, split).TrimStart('/');
            Assembly assembly = component.GetType().Assembly;
            if (assembly.GetName().Name != assemblyName)
                assembly = Assembly.Load(assemblyName);
            using (var stream = assembly.GetManifestResourceStream(uri.Substring(split + ";component/".Length)))
            {
                if (stream == null)
                    throw new ArgumentException("No XAML resource for " + uri, "resourceLocator");
                // Only the XAML subset that XamlLoader handles loads here; markup extensions such
                // as StaticResource, which Silverlight's parser accepts, throw instead.
                XamlLoader.Load(component, XElement.Load(stream));
            }
        }
    }
}
