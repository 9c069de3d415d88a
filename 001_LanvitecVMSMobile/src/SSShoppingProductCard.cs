/*
 * A fixed-size product tile whose constructor sizes it by card type. AddProduct stores the product
 * and builds the tile: a tap gesture opening the detail modal, an image over the top 60%, a name
 * label below it and a price label pinned to the bottom. Each call to AddProduct adds another
 * gesture and another set of children.
 */
using System;

using Xamarin.Forms;

using static Lanvitec.VMS.Mobile.SSShopping;

namespace Lanvitec.VMS.Mobile
{
	public class SSShoppingProductCard : AbsoluteLayout
	{
		public enum CardType
		{
			Latest,
			Listing
		}

		private SSShoppingProduct m_product = null;
		private CardType m_CardType = CardType.Listing;

		public SSShoppingProductCard(CardType cardType)
		{
			this.m_CardType = cardType;
			this.SetSize();
		}

		public void AddProduct(SSShoppingProduct product)
		{
			this.m_product = product;
			this.CreateControl();
		}

		private void SetSize()
		{
			this.BackgroundColor = Color.FromRgb(250, 250, 250);
			this.Padding = new Thickness(10);
			this.WidthRequest = 120;
			this.HeightRequest = 230;

			// Listing cards are 120 by 230 and Latest cards are 110 by 160.
			if (this.m_CardType == CardType.Latest)
			{
				this.WidthRequest = 110;
				this.HeightRequest = 160;
			}
		}

		private void CreateControl()
		{
			this.CreateGesture();
			this.CreateImage();
			this.CreatePriceLabel();
		}

		private void CreateGesture()
		{
			var tapping = new TapGestureRecognizer();
			tapping.Tapped += async (s, e) =>
			{
				await this.Navigation.PushModalAsync(new frmShoppingProductDetail(this.m_product));
			};
			this.GestureRecognizers.Add(tapping);
		}

		private void CreateImage()
		{
			Image oImage = new Image();
			oImage.HorizontalOptions = LayoutOptions.FillAndExpand;
			oImage.HeightRequest = this.GetImageHeight();
			// ImageMain must be an absolute URI. Otherwise the Uri constructor throws and the name
			// and price labels are never added.
			oImage.Source = ImageSource.FromUri(new Uri(this.m_product.ImageMain));
			// With all flags proportional, x 0.5 centres the image, width 1 spans the card and
			// height 0.6 takes 60% of it.
			AbsoluteLayout.SetLayoutBounds(oImage, new Rectangle(0.5, 0, 1, 0.6));
            AbsoluteLayout.SetLayoutFlags(oImage, AbsoluteLayoutFlags.All);
			this.Children.Add(oImage);

			this.CreateNameLabel();
		}

		private void CreateNameLabel()
		{
			Label lblName = new Label();
			lblName.FontSize = this.GetLabelSize();
			lblName.Text = this.m_product.ProductName;
			lblName.Margin = new Thickness(0, 5, 0, 0);
			lblName.MaxLines = 3;
			lblName.LineBreakMode = LineBreakMode.TailTruncation;
			lblName.VerticalOptions = LayoutOptions.FillAndExpand;
			// The y offset is absolute: 0.6 of HeightRequest, which is 138 for Listing and 96 for
			// Latest. It starts where the image ends, and the proportional height of 0.4 runs to
			// the bottom.
			AbsoluteLayout.SetLayoutBounds(lblName, new Rectangle(0, this.HeightRequest * 0.6, 1, 0.4));
            AbsoluteLayout.SetLayoutFlags(lblName, AbsoluteLayoutFlags.WidthProportional | AbsoluteLayoutFlags.HeightProportional);
			this.Children.Add(lblName);
		}

		private void CreatePriceLabel()
		{
			Label lblPrice = new Label();
			lblPrice.FontSize = this.GetLabelPriceSize();
			lblPrice.TextColor = Color.FromRgb(255, 100, 50);
			// The format gives 1234.5 as "RM 1,234.50" and 0.5 as "RM 0.50".
			lblPrice.Text = "RM " + this.m_product.ProductPriceMin.ToString("#,###,##0.00");
			lblPrice.VerticalOptions = LayoutOptions.End;
			lblPrice.BackgroundColor = this.BackgroundColor;
			// Only x and y are proportional, and y 1 anchors the label to the bottom. The width is
			// the absolute WidthRequest read now. Being added last and matching the card
			// background, the label covers any name text beneath it.
			AbsoluteLayout.SetLayoutBounds(lblPrice, new Rectangle(0, 1, this.WidthRequest, 30));
            AbsoluteLayout.SetLayoutFlags(lblPrice, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.YProportional);
			this.Children.Add(lblPrice);
		}

		private double GetImageHeight()
		{
			if (this.m_CardType == CardType.Latest)
			{
				return 80;
			}

			return 115;
		}

		private int GetLabelSize()
		{
			if (this.m_CardType == CardType.Latest)
			{
				return 13;
			}

			return 14;
		}

		private int GetLabelPriceSize()
		{
			if (this.m_CardType == CardType.Latest)
			{
				return 12;
			}

			return 13;
		}
	}
}
