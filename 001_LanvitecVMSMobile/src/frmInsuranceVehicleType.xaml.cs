/*
 * Shows the vehicle types an insurance order can use, from a fixed list of two entries bound to a
 * ListView. Tapping an entry stores it on the order and opens the model page with that same order
 * object.
 */
using System.Xml.Serialization;
using Lanvitec.Security;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.ObjectModel;
using System.Json;
using Plugin.Media;
using Plugin.Media.Abstractions;
using System.Net.Http;
using System.Net.Http.Headers;

namespace Lanvitec.VMS.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmInsuranceVehicleType : SSContentPage
    {
        private SSWebServiceInsuranceGetNCD m_WebNCD;

        public ObservableCollection<SSInsuranceVehicleType> Items = new ObservableCollection<SSInsuranceVehicleType>();
        private SSInsuranceOrder m_InsuranceOrder = new SSInsuranceOrder();

        public frmInsuranceVehicleType(SSInsuranceOrder Order)
        {
            // Keeps the caller's order in place of the default instance, so this page and the next
            // one work on the same object.
            m_InsuranceOrder = Order;
            InitializeComponent();
            DisplayInfo();
            // Runs after InitializeComponent, which creates lstVehicleType.
            GetVehicletype();
        }

        void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
            {
                return;
            }
            // Overwrites any vehicle type chosen earlier on this order.
            m_InsuranceOrder.VehicleType = (SSInsuranceVehicleType)e.Item;
            // PushAsync is not awaited, so the selection below is cleared right away and the same
            // row can be tapped again.
            Navigation.PushAsync(new frmInsuranceVehicleModel(m_InsuranceOrder));
            ((ListView)sender).SelectedItem = null;

        }

        private void DisplayInfo()
        {

        }

        private void GetVehicletype()
        {
            Items.Add(new SSInsuranceVehicleType() { Code = "MOTOR", Name = "MotorCycle" });
            Items.Add(new SSInsuranceVehicleType() { Code = "MOTORCAR", Name = "Private Car" });

            // Because the source is an ObservableCollection, later Add or Remove calls also show
            // up in the list.
            lstVehicleType.ItemsSource = Items;
        }
    
    }
}
