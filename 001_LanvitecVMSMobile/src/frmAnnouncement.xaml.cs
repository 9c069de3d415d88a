/*
 * Shows a date heading above a list of announcement entries cut from one star-delimited string.
 * The constructor stores both strings, then DisplayAnnouncement fills Items and binds it to the
 * list, with any exception swallowed so the page still opens.
 */
using System;
using System.Collections.ObjectModel;
using CarouselView.FormsPlugin.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanvitec.VMS.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmAnnouncement : SSContentPage
    {
        private string m_StrDate = "";
        private string m_StrAnnouncement = "";      

        public frmAnnouncement(string StrDate, string StrAnnouncement)
        {
            InitializeComponent();

            m_StrDate = StrDate;
            m_StrAnnouncement = StrAnnouncement;
            // If StrAnnouncement is null, Split throws and the catch discards it, so the label and
            // list are left unset.
            try
            {
                DisplayAnnouncement();
            }
            catch
            {
                ;
            }
        }

        public ObservableCollection<OBJ_Announcement> Items = new ObservableCollection<OBJ_Announcement>();

       

        private void DisplayAnnouncement()
        {
            // For example, "A* *B*" splits into "A", " ", "B" and "", and only "A" and "B" are
            // added, trimmed.
            string[] strArr = m_StrAnnouncement.Split('*');
            for (int i = 0; i < strArr.Length; i++)
            {
                if(strArr[i].Trim().Length>0)
                {
                    Items.Add(new OBJ_Announcement { Announcement = strArr[i].Trim() });
                }
                
            }

            lblAnnouncement.Text = m_StrDate;
            lstAnnouncement.ItemsSource = Items;
        }
    }


    /// <summary>
    /// Each instance holds the text of one announcement entry and is one row of the list.
    /// </summary>
    public class OBJ_Announcement
    {
        public string Announcement { get; set; }
    }
}
