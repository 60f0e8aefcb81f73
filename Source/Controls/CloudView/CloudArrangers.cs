using System.Collections.ObjectModel;

namespace System.Windows.Controls
{
    /// <summary>
    /// This class is used to collect a set of available ICloudArrangers which can then be
    /// offered to the user within the context of the CloudView.
    /// </summary>
    public class CloudArrangers : ObservableCollection<ICloudArranger>
    {
        public CloudArrangers() : base() { }

        public static CloudArrangers Default
        {
            // Each read builds a new collection, so changes to one returned instance never affect
            // later reads. Alphabetical comes first, then Date.
            get
            {
                CloudArrangers lItems = new CloudArrangers();
                lItems.Add(new AlphabeticalCloudArranger());
                lItems.Add(new DateCloudArranger());
                return lItems;
            }
        }
    }
}
