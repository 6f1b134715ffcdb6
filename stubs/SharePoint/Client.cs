// Replaces the SharePoint client object model for Silverlight and its server: the site
// http://HOST/PATH/ is the folder $SHAREPOINT_SITES/HOST/PATH/, each list in it a file named after its
// title (Football.csv): a header row of internal field names, then a row an item; an empty cell is null.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace Microsoft.SharePoint.Client
{
    public delegate void ClientRequestSucceededEventHandler(object sender, ClientRequestSucceededEventArgs args);

    public delegate void ClientRequestFailedEventHandler(object sender, ClientRequestFailedEventArgs args);

    public class ClientRequestSucceededEventArgs : EventArgs
    {
    }

    public class ClientRequestFailedEventArgs : EventArgs
    {
        public readonly string Message;

        public ClientRequestFailedEventArgs(string message)
        {
            Message = message;
        }
    }

    public class ClientContext
    {
        // The context of a hosting SharePoint page: the stand-in host is none.
        public static readonly ClientContext Current = null;
        public readonly Web Web = new Web();
        private readonly List<ListItemCollection> queries = new List<ListItemCollection>();
        private readonly Uri url;

        public ClientContext(string webFullUrl)
        {
            url = new Uri(webFullUrl);
        }

        public IEnumerable<ListItem> LoadQuery(ListItemCollection clientObjects)
        {
            queries.Add(clientObjects);
            return clientObjects;
        }

        // Reads the loaded lists afresh on another thread, then calls one of the two handlers.
        public void ExecuteQueryAsync(ClientRequestSucceededEventHandler succeededCallback, ClientRequestFailedEventHandler failedCallback)
        {
            ListItemCollection[] pending = queries.ToArray();
            queries.Clear();
            ThreadPool.QueueUserWorkItem(delegate
            {
                try
                {
                    foreach (ListItemCollection items in pending)
                    {
                        items.Fill(Path.Combine(Environment.GetEnvironmentVariable("SHAREPOINT_SITES"), url.Host + url.AbsolutePath, items.Title + ".csv"));
                    }
                }
                catch (Exception ex)
                {
                    failedCallback(this, new ClientRequestFailedEventArgs(ex.Message));
                    return;
                }
                succeededCallback(this, new ClientRequestSucceededEventArgs());
            });
        }
    }

    public class Web
    {
        public readonly ListCollection Lists = new ListCollection();
    }

    public class ListCollection
    {
        public List GetByTitle(string title)
        {
            return new List { Title = title };
        }
    }

    public class List
    {
        public string Title;

        public ListItemCollection GetItems(CamlQuery query)
        {
            return new ListItemCollection { Title = Title };
        }
    }

    public class CamlQuery
    {
        public static CamlQuery CreateAllItemsQuery()
        {
            return new CamlQuery();
        }
    }

    public class ListItemCollection : List<ListItem>
    {
        public string Title;

        // All fields are loaded, the included ones among them.
        public ListItemCollection Include(params Func<ListItem, object>[] retrievals)
        {
            return this;
        }

        internal void Fill(string file)
        {
            string[] lines = File.ReadAllLines(file);
            string[] fields = lines[0].Split(',');
            Clear();
            foreach (string line in lines.Skip(1).Where(l => l.Length > 0))
            {
                string[] cells = line.Split(',');
                ListItem item = new ListItem();
                for (int i = 0; i < fields.Length; i++)
                {
                    item[fields[i]] = i < cells.Length && cells[i].Length > 0 ? cells[i] : null;
                }
                Add(item);
            }
        }
    }

    // A list item's fields by internal name.
    public class ListItem : Dictionary<string, object>
    {
    }
}
