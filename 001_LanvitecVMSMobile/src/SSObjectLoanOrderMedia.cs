/*
 * Groups the media files for one loan-order media slot, along with its title, sample image and
 * camera choice. Adding a file raises a change notification for every property, so bound views
 * refresh both the list and MediaCount.
 */
using System.ComponentModel;
using System.Collections.ObjectModel;
using Plugin.Media.Abstractions;


namespace Lanvitec.VMS.Mobile
{
    public class SSObjectLoanOrderMedia : INotifyPropertyChanged
    {
        public string MediaType { get; set; } = "";
        public string Title { get; set; } = "";
        public string SampleImage { get; set; } = "ic_sample";
        public CameraDevice CameraOption { get; set; }
        public event PropertyChangedEventHandler PropertyChanged;
        public ObservableCollection<SSMediaFile> MediaContents = new ObservableCollection<SSMediaFile>();
        public int MediaCount
        {
            get { return MediaContents.Count;  }
            
        }
        public void AddMedia ( SSMediaFile media)
        {
            MediaContents.Add(media);
            if (PropertyChanged!= null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(null));
            }
        }
    }
}
