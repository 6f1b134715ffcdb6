// Stands in for the Silverlight runtime: the application, the elements that the markup builds (nothing
// is drawn) and the loading of that markup through System.Xaml.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Reflection;
using System.Windows.Markup;
using System.Windows.Threading;
using System.Xaml;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/winfx/2006/xaml/presentation", "System.Windows")]
[assembly: XmlnsDefinition("http://schemas.microsoft.com/winfx/2006/xaml/presentation", "System.Windows.Controls")]

namespace System.Windows
{
    public class Application
    {
        public static Application Current;
        internal static FrameworkElement loading;

        public Application()
        {
            Current = this;
        }

        public ResourceDictionary Resources { get; set; }
        public FrameworkElement RootVisual;
        public event EventHandler<StartupEventArgs> Startup;
        public event EventHandler Exit;
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        internal void OnStartup()
        {
            Startup(this, new StartupEventArgs());
        }

        internal void OnUnhandledException(ApplicationUnhandledExceptionEventArgs e)
        {
            UnhandledException(this, e);
        }

        // Stands in for the InitializeComponent that the Silverlight build generates.
        protected void InitializeComponent()
        {
            LoadComponent(this, new Uri(GetType().Name + ".xaml", UriKind.Relative));
        }

        // Reads the markup embedded under the file's name into the component, with it as root.
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            Assembly assembly = component.GetType().Assembly;
            FrameworkElement outer = loading;
            loading = component as FrameworkElement;
            try
            {
                // Only the file name of the locator is used to find the embedded resource, so any
                // assembly or folder part of the URI is ignored, unlike Silverlight.
                XamlXmlReader reader = new XamlXmlReader(assembly.GetManifestResourceStream(Path.GetFileName(resourceLocator.OriginalString)), new PageSchemaContext(assembly));
                XamlObjectWriterSettings settings = new XamlObjectWriterSettings();
                settings.RootObjectInstance = component;
                XamlServices.Transform(reader, new XamlObjectWriter(reader.SchemaContext, settings));
            }
            finally
            {
                loading = outer;
            }
        }

        // Finds the types of "clr-namespace:X" without an assembly part in the page's own assembly.
        private class PageSchemaContext : XamlSchemaContext
        {
            private readonly Assembly assembly;

            public PageSchemaContext(Assembly assembly)
            {
                this.assembly = assembly;
            }

            protected override XamlType GetXamlType(string xamlNamespace, string name, params XamlType[] typeArguments)
            {
                Type local = assembly.GetType(xamlNamespace.Replace("clr-namespace:", "") + "." + name);
                return local != null ? GetXamlType(local) : base.GetXamlType(xamlNamespace, name, typeArguments);
            }
        }
    }

    public class StaticResourceExtension : MarkupExtension
    {
        public StaticResourceExtension(object resourceKey)
        {
            ResourceKey = resourceKey;
        }

        [ConstructorArgument("resourceKey")]
        public object ResourceKey { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Looks up the key only in the resources of the component being loaded, whereas
            // Silverlight also searches enclosing elements and the application's resources.
            return Application.loading.Resources[ResourceKey];
        }
    }

    public class ResourceDictionary : Dictionary<object, object>
    {
    }

    public class StartupEventArgs : EventArgs
    {
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public readonly Exception ExceptionObject;
        public bool Handled;

        public ApplicationUnhandledExceptionEventArgs(Exception exceptionObject)
        {
            ExceptionObject = exceptionObject;
        }
    }

    public class Deployment
    {
        /// <summary>
        /// Stays null until Host.Run sets it, whereas Silverlight sets it before the application
        /// starts; elements and timers read its Dispatcher when they are constructed.
        /// </summary>
        public static Deployment Current;
        public readonly Dispatcher Dispatcher = new Dispatcher();
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class RoutedEventArgs : EventArgs
    {
    }

    public class FrameworkElement
    {
        public readonly Dispatcher Dispatcher = Deployment.Current.Dispatcher;

        public FrameworkElement()
        {
            Resources = new ResourceDictionary();
        }

        public ResourceDictionary Resources { get; set; }
        public event RoutedEventHandler Loaded;

        internal void OnLoaded()
        {
            if (Loaded != null)
            {
                Loaded(this, new RoutedEventArgs());
            }
        }

        // Stands in for the InitializeComponent that the Silverlight build generates.
        protected void InitializeComponent()
        {
            Application.LoadComponent(this, new Uri(GetType().Name + ".xaml", UriKind.Relative));
        }
    }
}

namespace System.Windows.Controls
{
    [ContentProperty("Content")]
    public class UserControl : FrameworkElement
    {
        public FrameworkElement Content { get; set; }
    }

    [ContentProperty("Children")]
    public class Grid : FrameworkElement
    {
        public Grid()
        {
            Children = new Collection<FrameworkElement>();
        }

        /// <summary>
        /// A string in this stub, where Silverlight's Grid.Background is a Brush.
        /// </summary>
        public string Background { get; set; }
        public Collection<FrameworkElement> Children { get; private set; }
    }
}
