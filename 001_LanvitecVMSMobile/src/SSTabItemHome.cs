/*
 * A tab item that reports IsHome as true and shows a home icon instead of a text label. The base
 * constructor receives the tab, text and value, and AddLabel places the 20-unit-high image at
 * column 0, row 0.
 */
using System;

using Xamarin.Forms;

namespace Lanvitec.VMS.Mobile
{
    public class SSTabItemHome : SSTabItem
	{
        Image m_ImgHome;

        public override bool IsHome
        {
            get
            {
                return true;
            }
        }

        public SSTabItemHome(SSTab tab, String StrText, String StrValue) : base(tab, StrText, StrValue)
		{
		}

        protected override void AddLabel()
        {
            m_ImgHome = new Image();

            m_ImgHome.Source = "home.png";
            m_ImgHome.HeightRequest = 20;
            m_ImgHome.HorizontalOptions = LayoutOptions.CenterAndExpand;
            m_ImgHome.VerticalOptions = LayoutOptions.Center;

            Children.Add(m_ImgHome, 0, 0);
        }
    }
}
