/*
 * Shows the Bluetooth devices reported by a platform service and lets the user pick one for
 * printing, with a test print button. Each refresh empties the list and asks the service for
 * devices, and every device it reports arrives through OnDeviceFound. The chosen device's name and
 * UUID live in SSSetting, not in fields, so the properties re-read them on every use.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanvitec.VMS.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmBluetooth : SSContentPage
    {
		private string SelectedDeviceID
		{
			get{ return SSSetting.ReadSetting (SSSetting.SETTING_SELECTED_BLUETOOTH_DEVICE_ID, ""); }
		}

		private string SelectedDevice
		{
			get{ return SSSetting.ReadSetting (SSSetting.SETTING_SELECTED_BLUETOOTH_DEVICE, ""); }
		}

        private VMSBluetoothDeviceList m_Records = new VMSBluetoothDeviceList ();

		public frmBluetooth()
		{
			InitializeComponent();
			lstRecord.Refreshing += ListHistory_Refreshing;
			lblSelected.Text = SelectedDevice;
        }

		protected override void OnAppearing ()
		{
			StartGettingDevice ();
		}

		protected override void InitAndroid ()
		{
			lblAvailableDevice.Text = "Paired Devices";
			lblOnlyPairedDevice.IsVisible = true;
		}

		void ListHistory_Refreshing (object sender, EventArgs e)
		{
			StartGettingDevice ();
		}

		void Handle_ItemTapped (object sender, Xamarin.Forms.ItemTappedEventArgs e)
		{
			if (e.Item == null)
				return;
			
			VMSBluetoothDevice item = (VMSBluetoothDevice)e.Item;
			string deviceId = "";
			string selectedName = "";
			// Tapping the device that is already selected clears the selection. For example, if A
			// is saved and A is tapped again, both settings become empty and the label shows "-".
			if (string.Compare (item.DeviceUUID, this.SelectedDeviceID, true) != 0) {
				deviceId = item.DeviceUUID;
				selectedName = item.DeviceName;
			}

			SSSetting.SaveSetting (SSSetting.SETTING_SELECTED_BLUETOOTH_DEVICE, selectedName);
			SSSetting.SaveSetting (SSSetting.SETTING_SELECTED_BLUETOOTH_DEVICE_ID, deviceId);
			this.lblSelected.Text = selectedName.Length > 0 ? selectedName : "-";
			RefreshListItem ();

            ((ListView)sender).SelectedItem = null;
		}

		void TestPrint_Clicked (object sender, EventArgs e)
		{
			try{
				VMSReceiptTestPrint pr = new VMSReceiptTestPrint ();
				pr.Render ();
				pr.Print ();
			}catch(Exception ex){
				DisplayAlert ("Print Print", ex.Message, LanguageController.OK);
			}
		}

		private void StartGettingDevice ()
		{
			lstRecord.ItemsSource = null;
			m_Records.Clear ();
			// The list fills only through OnDeviceFound calls made by this service.
			var deviceInterface = DependencyService.Get<VMSInterfaceAvailableBluetoothDevice> (DependencyFetchTarget.GlobalInstance);
			deviceInterface.GetBluetoothDevice (new DelegateDeviceFound (OnDeviceFound));
			lstRecord.IsRefreshing = false;
		}

		private void OnDeviceFound(VMSBluetoothDevice device)
		{
			// Devices with no name are skipped, so they never appear in the list.
			if (device.DeviceName == null)
				return;
			
			// A device counts as a duplicate only when both its name and its UUID match, ignoring
			// case.
			VMSBluetoothDevice record = m_Records.Find (x => string.Compare (x.DeviceName, device.DeviceName, true) == 0 && string.Compare (x.DeviceUUID, device.DeviceUUID, true) == 0);
			if (record == null) {
				m_Records.Add (device);
				RefreshListItem ();
			}
		}

        private void RefreshListItem()
        {
            lstRecord.ItemsSource = null;
            var list = new VMSBluetoothDeviceList();
            // The selection mark is reset on every record, so at most the records sharing the
            // saved UUID read "Selected".
            for (int i = 0; i < m_Records.Count; ++i)
            {
                m_Records[i].Selected = "";
                if (string.Compare(m_Records[i].DeviceUUID, SelectedDeviceID, true) == 0)
                {
                    m_Records[i].Selected = "Selected";
                }

                // Fresh copies go to a new list assigned to ItemsSource, so the view shows the
                // updated marks.
                list.Add(new VMSBluetoothDevice() { DeviceName = m_Records[i].DeviceName, DeviceUUID = m_Records[i].DeviceUUID, Selected = m_Records[i].Selected });
            }

            lstRecord.ItemsSource = list;
        }
    }
}
