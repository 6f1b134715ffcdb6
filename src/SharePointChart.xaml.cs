using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Collections.ObjectModel;
using Microsoft.SharePoint.Client;

namespace SLSPConf
{
    public partial class SharePointChart : UserControl
    {
        private const string ListName = "Football";
        private const string InternalFieldName = "FavouriteCountry";

        public SharePointChart()
        {
            InitializeComponent();

            // ClientContext.Current is only set when hosted in a SharePoint page; otherwise the
            // fixed site address below is used, so the context is never null afterwards.
            sharepointContext = ClientContext.Current;
            if (sharepointContext == null)
            {
                sharepointContext = new ClientContext("http://sharepoint.example/sites/Home/");
            }

            System.Windows.Threading.DispatcherTimer dpTimer
            = new System.Windows.Threading.DispatcherTimer();
            // Five seconds; each tick sends a new query even if the previous one has not returned
            // yet.
            dpTimer.Interval = new TimeSpan(0, 0, 5);
            dpTimer.Tick += new EventHandler(timer_Tick);
            dpTimer.Start();
        }

        #region SharePoint Integration
        ClientContext sharepointContext;
        ListItemCollection listItems;

        /// <summary>
        /// Handler on the timer that updates the Collection with data every 5 seconds
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void timer_Tick(object sender, EventArgs e)
        {
            if (sharepointContext == null)
            {
                //Fallback to the old sample data
                GetData();
            }
            else
            {
                //Query SharePoint list and get a event back when the data has arrived
                QueryDataFromSharePoint();
            }

        }

        // When the user control is loaded perform the update first time
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Queries once on load so the chart is filled before the first tick.
            if (sharepointContext == null)
            {
                //Fallback to the old sample data
                GetData();
            }
            else
            {
                //Query SharePoint list and get a event back when the data has arrived
                QueryDataFromSharePoint();
            }
        }

        /// <summary>
        /// Queries SharePoint for new data in the list "ListName"//
        /// </summary>
        private void QueryDataFromSharePoint()
        {
            Web web = sharepointContext.Web;
            List list = web.Lists.GetByTitle(ListName);
            listItems = list.GetItems(CamlQuery.CreateAllItemsQuery());
            // Only Title and the poll field are loaded, keeping each five-second request small.
            // Each reply gets the items of its own query, as a later tick may send another before it arrives.
            IEnumerable<ListItem> items = sharepointContext.LoadQuery(listItems.Include(item => item["Title"], item => item[InternalFieldName]));
            // The callbacks arrive off the UI thread, so the collection must not be touched here.
            sharepointContext.ExecuteQueryAsync(delegate(object sender, ClientRequestSucceededEventArgs e) { SucceededCallback(sender, e, items); }, new ClientRequestFailedEventHandler(FailedCallback));

        }

        /// <summary>
        /// Called if the Site is not ther
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void FailedCallback(object sender, ClientRequestFailedEventArgs e)
        {
            // Raised on the UI thread, where the application reports it to the page.
            Dispatcher.BeginInvoke(delegate { throw new InvalidOperationException("Query of list " + ListName + " failed: " + e.Message); });
        }

        /// <summary>
        /// Called when the query comes back from SharePoint succesfully
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <param name="items">The items that this request loaded</param>
        void SucceededCallback(object sender, ClientRequestSucceededEventArgs e, IEnumerable<ListItem> items)
        {
            //Make sure we are running all this on the right thread
            Dispatcher.BeginInvoke(delegate { UpdateDataFromSharePoint(items); });
        }

        /// <summary>
        /// After recieving the data from SP, update the Collection
        /// </summary>
        void UpdateDataFromSharePoint(IEnumerable<ListItem> items)
        {
            // Counts per distinct field text; entries with no value are skipped. For example
            // answers A, B, A give A=2, B=1.
            Dictionary<string, int> dict = new Dictionary<string, int>();
            foreach(ListItem item in items)
            {
                if (item[InternalFieldName] == null)
                {
                    continue;
                }
                string choice = item[InternalFieldName].ToString();
                if (!dict.ContainsKey(choice))
                {
                    dict[choice] = 1;
                }
                else
                {
                    dict[choice]++;
                }
            }
            PollCollection aCollection = Resources["Collection"] as PollCollection;            
            // Existing bars are updated in place rather than cleared so the chart keeps its order
            // and animates changes; a choice no longer answered stays with a count of zero.
            foreach(PollItem pollItem in aCollection)
            {
                if (dict.ContainsKey(pollItem.SurveyChoice))
                {
                    pollItem.SurveyCount = dict[pollItem.SurveyChoice];
                    // Removing matched keys leaves only choices that have no bar yet.
                    dict.Remove(pollItem.SurveyChoice);
                }
                else
                {
                    pollItem.SurveyCount = 0;
                }

            }
            //Get the left over ones and add them to the list
            foreach(KeyValuePair<string, int> kvp in dict)
            {
                // Choices seen for the first time are appended as new bars.
                aCollection.Add(new PollItem(kvp.Key, kvp.Value));
            }
        }
        #endregion

        private void GetData()
        {
            UpdateCollection();
        }

        private void UpdateCollection()
        {
            PollCollection aCollection = Resources["Collection"] as PollCollection;
            // Each call appends three more items, so repeated calls add duplicate bars.
            aCollection.Add(new PollItem("Australia", 10));
            aCollection.Add(new PollItem("NZ", 1));
            aCollection.Add(new PollItem("Germany", 1));
        }

    }
}
