// Stands in for the Silverlight browser plug-in: loads the app assembly named on the command line as
// it would a .xap, starts its Application on the UI thread and runs the dispatcher until stopped.
using System.Linq;
using System.Reflection;
using System.Windows.Controls;

namespace System.Windows
{
    public static class Host
    {
        public static void Main(string[] args)
        {
            Run(Assembly.LoadFrom(args[0]));
        }

        public static void Run(Assembly app)
        {
            Deployment.Current = new Deployment();
            Deployment.Current.Dispatcher.BeginInvoke(delegate
            {
                Application application = (Application)Activator.CreateInstance(app.GetTypes().First(t => t.IsSubclassOf(typeof(Application))));
                application.OnStartup();
                Load(application.RootVisual);
            });
            Deployment.Current.Dispatcher.Run();
        }

        public static void Stop()
        {
            Deployment.Current.Dispatcher.Stop();
        }

        // Raises Loaded on the element and the controls under it.
        private static void Load(FrameworkElement element)
        {
            element.OnLoaded();
            if (element is UserControl)
            {
                Load(((UserControl)element).Content);
            }
            if (element is Grid)
            {
                ((Grid)element).Children.ToList().ForEach(Load);
            }
        }
    }
}
