/*
 * Collects a customer's name, contact and IC, requires non-blank name and contact, copies all
 * three into one registration object held by the page, then pushes the next page with that object.
 * Cancel closes the modal page.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanvitec.VMS.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmMLCustomerRegister : SSContentPage
    {
        public frmMLCustomerRegister()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reused across submits, so each submit overwrites these fields and passes the same
        /// instance on.
        /// </summary>
        private SSObjectMLRegistration m_ObjRegister = new SSObjectMLRegistration();

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        void cmdCancel_Clicked(object sender, EventArgs e)
        {
            Navigation.PopModalAsync();
        }

        void cmdSubmit_Clicked(object sender, EventArgs e)
        {
            // IC is not checked, so it may go forward null or blank.
            if (ValidateInput() == false) return;

            m_ObjRegister.Name = txtName.Text;
            m_ObjRegister.Contact = txtContact.Text;
            m_ObjRegister.IC = txtIC.Text;

            Navigation.PushAsync(new frmMLCustomerRegisterImage(m_ObjRegister));
        }

        bool ValidateInput()
        {
            // Null counts as empty, and input such as "  " trims to length 0 and is rejected.
            if ((txtName.Text ?? "").Trim().Length <= 0)
            {
                DisplayAlert("Register", "Please enter customer name", LanguageController.OK);
                return false;
            }

            if ((txtContact.Text ?? "").Trim().Length <= 0)
            {
                DisplayAlert("Register", "Please enter customer contact", LanguageController.OK);
                return false;
            }

            return true;
        }
    }
}
