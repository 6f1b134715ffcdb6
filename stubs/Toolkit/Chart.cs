// Stands in for the Silverlight Toolkit chart. In place of drawing, a ColumnSeries writes the bars it
// shows to standard output, one line a change, as "choice=count, ...".
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Markup;

namespace System.Windows.Controls.DataVisualization.Charting
{
    [ContentProperty("Series")]
    public class Chart : FrameworkElement
    {
        public Collection<ColumnSeries> Series { get; private set; }

        public Chart()
        {
            Series = new Collection<ColumnSeries>();
        }
    }

    public class ColumnSeries : FrameworkElement
    {
        // The two values each bar shows, read through the paths when its item says they changed.
        private readonly Dictionary<object, object[]> bars = new Dictionary<object, object[]>();
        private IEnumerable itemsSource;

        public string IndependentValuePath { get; set; }
        public string DependentValuePath { get; set; }

        public IEnumerable ItemsSource
        {
            get { return itemsSource; }
            set
            {
                // Accepts only a source that raises CollectionChanged, where the toolkit takes any
                // IEnumerable, and shows nothing until that source first changes.
                itemsSource = value;
                ((INotifyCollectionChanged)value).CollectionChanged += delegate { Show(); };
            }
        }

        private void Show()
        {
            List<string> shown = new List<string>();
            foreach (object item in itemsSource)
            {
                if (!bars.ContainsKey(item))
                {
                    bars[item] = new object[] { Read(item, IndependentValuePath), Read(item, DependentValuePath) };
                    ((INotifyPropertyChanged)item).PropertyChanged += Item_PropertyChanged;
                }
                shown.Add(bars[item][0] + "=" + bars[item][1]);
            }
            Console.WriteLine(string.Join(", ", shown));
        }

        private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            int path = Array.IndexOf(new string[] { IndependentValuePath, DependentValuePath }, e.PropertyName);
            if (path >= 0)
            {
                bars[sender][path] = Read(sender, e.PropertyName);
                Show();
            }
        }

        private static object Read(object item, string path)
        {
            return item.GetType().GetProperty(path).GetValue(item, null);
        }
    }
}
