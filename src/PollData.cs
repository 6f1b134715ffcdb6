/*
 * Holds one poll choice and its vote count as an item a view can bind to. Each setter raises
 * PropertyChanged, even when the value is unchanged, so bound views refresh. The constructor
 * writes the fields directly and raises nothing. PollCollection adds no members of its own, so
 * adding or removing items notifies through ObservableCollection.
 */
using System.ComponentModel;
using System.Collections.ObjectModel;


namespace SLSPConf
{
    public class PollItem : INotifyPropertyChanged
    {
        string surveyChoice = "";
        int surveyCount = 0;

        public PollItem(string Choice, int Count)
        {
            surveyChoice = Choice;
            surveyCount = Count;
        }

        public string SurveyChoice
        {
            get { return surveyChoice; }
            set
            {
                surveyChoice = value;
                OnPropertyChanged("SurveyChoice");
            }
        }
        public int SurveyCount
        {
            get { return surveyCount; }
            set
            {
                surveyCount = value;
                OnPropertyChanged("SurveyCount");
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// With no subscribers the event is null, so the check skips raising it.
        /// </summary>
        void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

    }

    public class PollCollection : ObservableCollection<PollItem>
    {
       
    }
}
