/*
 * Holds view state for a three-tab screen and for one insurance extra-cover row. SSTabClass
 * exposes a command whose parameter picks the visible tab: it clears all three flags, sets at most
 * one, then raises notifications. SSInsuranceVehiclePremiumExtraCover stores the sum insured as
 * text and converts it to an integer on read. Flagging the row as an error clears that sum, and
 * the row's colour follows the error flag.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using Xamarin.Forms;

namespace Lanvitec.VMS.Mobile
{
    public class SSTabClass : INotifyPropertyChanged
    {
        private bool m_Tab1Visble = false;
        private bool m_Tab2Visble = false;
        private bool m_Tab3Visble = false;

        public bool Tab1Visible
        {
            get { return m_Tab1Visble; }
        }

        public bool Tab2Visible
        {
            get { return m_Tab2Visble; }
        }

        public bool Tab3Visible
        {
            get { return m_Tab3Visble; }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public SSTabClass()
        {
            tapCommand = new Command(OnTapped);
        }

        ICommand tapCommand;
        public ICommand TabTappedCommand { get { return tapCommand; } }

        void OnTapped(object s)
        {
            m_Tab1Visble = false;
            m_Tab2Visble = false;
            m_Tab3Visble = false;

            // Parameter "2" becomes 2 and shows only Tab2; any number outside 1 to 3 leaves every
            // tab hidden.
            int value = Convert.ToInt32(s);
            if (value == 1)
            {
                m_Tab1Visble = true;
            }
            if (value == 2)
            {
                m_Tab2Visble = true;
            }
            if (value == 3)
            {
                m_Tab3Visble = true;
            }
            // Each visibility property is raised by name so bindings re-read all three flags after
            // the reset.
            PropertyChanged(this, new PropertyChangedEventArgs("Tab1Visible"));
            PropertyChanged(this, new PropertyChangedEventArgs("Tab2Visible"));
            PropertyChanged(this, new PropertyChangedEventArgs("Tab3Visible"));
            PropertyChanged(this, new PropertyChangedEventArgs("SSTabClass"));

        }
    }

    public class SSInsuranceVehiclePremiumExtraCover : SSObjectBase, INotifyPropertyChanged
    {
        private bool m_IsError = false;
        public string ExtraCoverCode { get; set; }
        public string ExtraCoverDescription { get; set; }
        public string Applicable { get; set; }
        public string InputType { get; set; }
        public Boolean IsSum
        {
            get
            {  
                // The comparison ignores case, so "sum" or "Sum" also counts, while a null
                // InputType gives false.
                return (String.Compare(InputType, "SUM", true) == 0);
            }
        }
        private bool m_IsSelected { get; set; }
        public bool IsSelected
        {
            get { return m_IsSelected; }
            set
            {
                m_IsSelected = value;
                SetPropertyChanged();
            }
        }

        public bool IsError
        {
            get { return m_IsError; }
            set
            {
                m_IsError = value;
                // Zeroing goes through the SumInsured setter, which blanks SumInsuredString.
                if (m_IsError) SumInsured = 0;
                SetPropertyChanged();
            }
        }
        public int SumInsured
        {
            get {
                try
                {
                    // Text that cannot be parsed or overflows an int yields 0, for example "1500"
                    // gives 1500 and "abc" gives 0.
                    return Convert.ToInt32(SumInsuredString);
                }
                catch
                {
                    return 0;
                }

            }
            set {
                // Zero is stored as an empty string so the entry shows blank instead of "0".
                if (value == 0)
                {
                    SumInsuredString = "";
                    return;
                }
                SumInsuredString = value.ToString();
            }
        }
        public string SumInsuredString { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
        private void SetPropertyChanged()
        {
            if (PropertyChanged != null)
            {
                // A null property name tells bindings that every property changed, so ControlColor
                // is re-read after IsError changes.
                PropertyChanged(this, new PropertyChangedEventArgs(null));
            }
        }
        public Xamarin.Forms.Color ControlColor
        {
            get
            {
                if (IsError)
                {
                    return Xamarin.Forms.Color.Pink;
                }
                return Xamarin.Forms.Color.FromRgb(204, 238, 255);
            }
            // Assigned values are discarded; the colour depends only on IsError.
            set
            {

            }
        }

    }
}
