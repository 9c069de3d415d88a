/*
 * Shopping catalog page that loads categories and products through background tasks and shows each
 * product as a row with a photo, a price and plus/minus cart buttons. OnAppearing runs the
 * category and product tasks once; their handlers fill the category picker and the product list,
 * and the list handler preselects the product given to the constructor. A plus or minus tap reads
 * the product GUID from a hidden label inside the tapped frame and runs a cart task. On success
 * the product list task runs again, so the same list handler rebuilds the rows with fresh
 * quantities. _ProductList is the state these handlers replace.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanvitec.Security;
using Lanvitec.Security.API;
using Lanvitec.VMS.Mobile.Content;
using Lanvitec.VMS.Mobile.Resources;
using Lanvitec.VMS.Mobile.Tasks;
using Lanvitec.VMS.Mobile.Tasks.Core;
using Lanvitec.VMS.Shopping;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanvitec.VMS.Mobile
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class frmShoppingProductDetail : SSContentPage
	{

		#region Forms Event

		protected override async void OnAppearing()
		{
			base.OnAppearing();

			if (!_IsLoaded)
			{
				// The category task is awaited before the product task is started.
				var _task = new TaskShoppingGetCategory();

				_task.OnQueryCompleted += _task_OnQueryCompleted;
				await _task.RunAsync();

				var _taskList = new TaskShoppingGetList();

				_taskList.OnQueryCompleted += _task_OnQueryListCompleted;
				await _taskList.RunAsync();
			}

			// Set even when either task returned an invalid or empty result, so later appearances
			// never reload; the cart handlers refresh the list instead.
			_IsLoaded = true;
		}
		#endregion

		#region Public Function
		/// <summary>
		/// With a null product, nothing is preselected when the list loads.
		/// </summary>
		public frmShoppingProductDetail() : this (null)
		{
		}

		public frmShoppingProductDetail(ShoppingProduct myProduct)
		{
			InitializeComponent();

			_DetailLoaded = false;

			// Kept for _task_OnQueryListCompleted, which selects the matching row by GUID after
			// every list load, including the reloads that follow a cart change.
			_CurrentProduct = myProduct;

			// Rows are built in code; the bindings expect each item to expose Detail (Description,
			// PriceRM, Image, GUID) and CartQuantity.
			lstCatalog.ItemTemplate = new DataTemplate(() =>
			{
				var _lblProductDescription = new Label() {  };
				_lblProductDescription.SetBinding(Label.TextProperty, "Detail.Description");
				_lblProductDescription.SetValue(Label.FontSizeProperty, 15);
				_lblProductDescription.SetValue(Label.LineBreakModeProperty, LineBreakMode.TailTruncation);

				var _lblPriceRM = new Label() { };
				_lblPriceRM.SetBinding(Label.TextProperty, "Detail.PriceRM");
				_lblPriceRM.SetValue(Label.TextColorProperty, Color.DarkRed);
				_lblPriceRM.SetValue(Label.FontSizeProperty, 13);
				_lblPriceRM.SetValue(Label.VerticalOptionsProperty, LayoutOptions.EndAndExpand);
				var _imgPhoto = new SSImage() { WidthRequest = 50 };

				_imgPhoto.SetBinding(Image.SourceProperty, "Detail.Image");

				//Event click item
				var _tapGestureRecognizerProductIcon = new TapGestureRecognizer();
				_tapGestureRecognizerProductIcon.Tapped += ProductDetailTapGestureRecognizer_Tapped;
				_imgPhoto.GestureRecognizers.Add(_tapGestureRecognizerProductIcon);

				var _layoutDesc = new StackLayout() {Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand};
				_layoutDesc.Children.Add(_imgPhoto);

				var _layoutProduct = new StackLayout() {Orientation = StackOrientation.Vertical};
				_layoutProduct.Padding = new Thickness(5);
				_layoutProduct.Children.Add(_lblProductDescription);

				_layoutDesc.Children.Add(_layoutProduct);
				_layoutProduct.Children.Add(_lblPriceRM);

				var _stkPrice = new StackLayout(){ Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.EndAndExpand};
				_stkPrice.Padding = new Thickness(0, 8, 5, 0);

				var _stkNumber = new StackLayout(){ Orientation = StackOrientation.Horizontal, HeightRequest = 30, HorizontalOptions = LayoutOptions.EndAndExpand};

				var _stkMinus = new StackLayout() {WidthRequest = 30, HeightRequest = 30};
				
				var _frmMinus = new Frame() {  BackgroundColor = Color.Red, CornerRadius = 10, Padding = new Thickness(0), VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand};
				_frmMinus.StyleId = "MinusIcon";

				//Event click item
				var _tapMinus = new TapGestureRecognizer();
				_tapMinus.Tapped += MinusTapGestureRecognizer_Tapped;
				_frmMinus.GestureRecognizers.Add(_tapMinus);
				
				// Hidden label carrying the product GUID; it must stay the first child of the
				// frame's StackLayout, because MinusTapGestureRecognizer_Tapped reads Children[0]
				// of the tapped frame's content.
				var _lblProductMinusId = new Label();
				_lblProductMinusId.SetBinding(Label.TextProperty, "Detail.GUID");
				_lblProductMinusId.IsVisible = false;
				_lblProductMinusId.StyleId = "lblMinusProductGUID";
				_frmMinus.Content = new StackLayout()
				{
					Children =
					{
						_lblProductMinusId,
						new Label()
						{
							Text = "-",
							HorizontalOptions = LayoutOptions.FillAndExpand,
							VerticalOptions = LayoutOptions.FillAndExpand,
							TextColor = Color.White,
							FontAttributes = FontAttributes.Bold,
							FontSize = 15,
							HorizontalTextAlignment = TextAlignment.Center,
							VerticalTextAlignment = TextAlignment.Center
						}
					}
				};

				var _lblCartQuantity = new Label();
				_lblCartQuantity.SetBinding(Label.TextProperty, "CartQuantity");
				_lblCartQuantity.TextColor = Color.DarkRed;
				_lblCartQuantity.StyleId = "lblQuantity";
				_lblCartQuantity.FontSize = 13;
				_lblCartQuantity.VerticalOptions = LayoutOptions.CenterAndExpand;
				_lblCartQuantity.LineBreakMode = LineBreakMode.NoWrap;
				_lblCartQuantity.HorizontalTextAlignment = TextAlignment.Center;
				_lblCartQuantity.WidthRequest = 20;
				
				var _stkPlus = new StackLayout() {WidthRequest = 30, HeightRequest = 30};
				
				var _frmPlus = new Frame() {  BackgroundColor = Color.Red, CornerRadius = 10, Padding = new Thickness(0), VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand};          //Event click item
				_frmPlus.StyleId = "PlusIcon";
				var _tapPlus = new TapGestureRecognizer();
				_tapPlus.Tapped += PlusTapGestureRecognizer_Tapped;
				_frmPlus.GestureRecognizers.Add(_tapPlus);
				
				// Same hidden GUID label as on the minus frame, read as Children[0] by
				// PlusTapGestureRecognizer_Tapped.
				var _lblProductPlusId = new Label();
				_lblProductPlusId.SetBinding(Label.TextProperty, "Detail.GUID");
				_lblProductPlusId.IsVisible = false;
				_lblProductPlusId.StyleId = "lblPlusProductGUID";
				_frmPlus.Content = new StackLayout()
				{
					Children =
					{
						_lblProductPlusId,
						new Label()
						{
							Text = "+",
							HorizontalOptions = LayoutOptions.FillAndExpand,
							VerticalOptions = LayoutOptions.FillAndExpand,
							TextColor = Color.White,
							FontAttributes = FontAttributes.Bold,
							FontSize = 15,
							HorizontalTextAlignment = TextAlignment.Center,
							VerticalTextAlignment = TextAlignment.Center
						}
					}
				};

				// Final row: photo, then description over price, then minus, quantity and plus
				// pushed to the end.
				_stkPlus.Children.Add(_frmPlus);
				_stkNumber.Children.Add(_stkMinus);
				_stkMinus.Children.Add(_frmMinus);
				_stkNumber.Children.Add(_lblCartQuantity);
				_stkNumber.Children.Add(_stkPlus);
				_stkPrice.Children.Add(_stkNumber);
				_layoutDesc.Children.Add(_stkPrice);
				
				return new ViewCell
				{
					View = _layoutDesc
				};
			});
		}

		void _task_OnQueryCompleted(TaskShoppingGetCategory sender,
			SecurityActionResultMessage<ShoppingCategoryMessage[]> result)
		{
			if (!PageStack.IsValidResult(result))
			{
				return;
			}

			// An empty result raises an alert and leaves the picker's previous items in place.
			if (result.Result.Count() <= 0)
			{
				PageStack.Alert(Translation.MESSAGE_NO_RESULT, Translation.MESSAGE_TITLE_RESULT);
				return;
			}

			// A synthetic entry with GUID "ALL" is placed ahead of the returned categories, so
			// picker index 0 is always this entry.
			var _currentItem = new ShoppingCategoryMessage
			{
				GUID = "ALL",
				Category = "ALL CATEGORIES"
			};
			
			var _list = new List<ShoppingCategoryMessage>();
			_list.Add(_currentItem);
			_list.AddRange(result.Result);
			
			pkrCatalog.ItemsSource = _list;
			pkrCatalog.ItemDisplayBinding = new Binding("Category");
		}

		void _task_OnQueryListCompleted(TaskShoppingGetList sender,
		    SecurityActionResultMessage<ShoppingProductMessage[]> result)
		{
			if (!PageStack.IsValidResult(result))
			{
				return;
			}

			// The step labels are set before the empty check, so they change even when no products
			// come back.
			lblHorizontalStep.Text = "Select Category";
			lblVerticalStep.Text = "Select Category";

			if (result.Result.Count() <= 0)
			{
				PageStack.Alert(Translation.MESSAGE_NO_RESULT, Translation.MESSAGE_TITLE_RESULT);
				return;
			}

			// _ProductList holds only the returned items; the separator added below exists only in
			// the bound list.
			_ProductList = result.Result.ToArray();

			// Placeholder row with GUID "SEPARATOR" at index 0; DetailTapGestureRecognizer_Tapped
			// ignores it when it is selected.
			var _item = new ShoppingProductMessage {  GUID = "SEPARATOR"};
			
			var _listItem = new List<ShoppingProductMessage>(_ProductList);
			_listItem.Insert(0, _item);
			lstCatalog.ItemsSource = _listItem;
			
			LoadCarouselIcon(_listItem);

			if (_CurrentProduct == null)
				return;

			_DetailLoaded = false;
			Int32 _intIndex = 0;

			// Linear search by GUID; the found object is the same instance that sits in the bound
			// list, one position later because of the separator, so selecting it from _ProductList
			// highlights the right row. With no match, the selection is left unchanged.
			foreach (var _currentItem in _ProductList)
			{
				if (_currentItem.GUID == _CurrentProduct.GUID)
				{
					lstCatalog.SelectedItem = _ProductList[_intIndex];
					break;
				}

				++_intIndex;
			}
		}

		void StkLogo_Tapped(object sender, EventArgs e)
		{
			PageStack.OpenPage(new frmMain());
		}

		#endregion

		#region Private Function

		/// <summary>
		/// Empties the stored product list; the bound list view keeps its rows.
		/// </summary>
		private void OnClear()
		{
			_ProductList = new ShoppingProductMessage[] { };
		}

		/// <summary>
		/// Uses the _CurrentMessage field, not the selected row; nothing happens while that field
		/// is null.
		/// </summary>
		private void ProductDetailTapGestureRecognizer_Tapped(object sender, EventArgs e)
		{
			if(_CurrentMessage != null)
			{
				PageStack.OpenPage(new frmShoppingWebView("Product Info", _CurrentMessage.GUID.ToString()));
			}
		}

		private async void DetailTapGestureRecognizer_Tapped(object sender, EventArgs e)
		{
			// This pattern variable shadows the _CurrentMessage field; only the selected list item
			// is used here.
			if(!(lstCatalog.SelectedItem is ShoppingProductMessage _CurrentMessage))
				return;

			if (MembershipService.CurrentSession == null)
				return;

			if (_CurrentMessage.GUID == "SEPARATOR")
				return;

			// Any signed-in user other than "guest" goes straight to the product page; a guest is
			// instead offered logout and a redirect to the login page.
			if(MembershipService.CurrentSession.Authentication.UserName != "guest")
			{
				PageStack.OpenPage(new frmShoppingWebView("Product Info", _CurrentMessage.GUID.ToString()));
				return;
			}

			Boolean _bDoLogin = await DisplayAlert("Login", "Please login to continue", "Yes", "No");
			
			if (_bDoLogin)
			{
				MembershipService.Logout();
				PageStack.OpenPage(new frmLogin());
			}	
		}

		void Handle_LoggedOut(object sender, EventArgs e)
		{
			_ProductList = new ShoppingProductMessage[] { };
		}
		
		public void MinusTapGestureRecognizer_Tapped(object sender, EventArgs e)
		{
			// The casts assume the sender is the minus frame built in the item template, whose
			// content StackLayout holds the hidden GUID label first.
			Frame _tapArea = (Frame)sender;
			StackLayout _main = (StackLayout)_tapArea.Content;

			var _label = (Label)(_main.Children[0]);
			var _productId = _label.Text;

			if (MembershipService.CurrentSession == null)
				return;

			// The user name is passed unchanged as the customer code.
			String _customerId = MembershipService.CurrentSession.Authentication.UserName;
			HandleMinus(_productId, _customerId);
		}

		async void HandleMinus(String productId, String customerId)
		{
			var _task = new TaskShoppingMinusProductToCart();

			
			_task.MinusShoppingProduct = productId;
			_task.MinusCartCustomerCode = customerId;

			_task.OnQueryCompleted += _task_OnMinusCompleted;
			await _task.RunAsync();
		}
		
		/// <summary>
		/// On success the product list is fetched again and handled by _task_OnQueryListCompleted,
		/// which rebuilds the rows with the separator and updated CartQuantity values and reselects
		/// _CurrentProduct; RunAsync is not awaited here.
		/// </summary>
		void _task_OnMinusCompleted(TaskShoppingMinusProductToCart sender,
			SecurityActionResultMessage<string> result)
		{
			if (!PageStack.IsValidResult(result))
			{
				return;
			}

			var _task = new TaskShoppingGetList();

			_task.OnQueryCompleted += _task_OnQueryListCompleted;
			_task.RunAsync();
		}

		/// <summary>
		/// Replaces _ProductList with the result and binds it directly, without the separator row
		/// that _task_OnQueryListCompleted adds.
		/// </summary>
		void _task_GetListQueryCompleted(TaskShoppingGetList sender,
			SecurityActionResultMessage<ShoppingProductMessage[]> result)
		{
			if (!PageStack.IsValidResult(result))
			{
				return;
			}

			if (result.Result.Count() >= 0)
			{
				_ProductList = result.Result.ToArray();
			}

			lstCatalog.ItemsSource = _ProductList;
		}
		
		public void PlusTapGestureRecognizer_Tapped(object sender, System.EventArgs e)
		{
			Frame _tapArea = (Frame)sender;
			StackLayout _main = (StackLayout)_tapArea.Content;

			var _label = (Label)(_main.Children[0]);
			var _product = _label.Text;

			if (MembershipService.CurrentSession == null)
				return;

			// The customer code is the user name with "0" in front, so the user name "1234" gives
			// "01234"; the minus path sends the user name alone.
			var _customer = "0" + MembershipService.CurrentSession.Authentication.UserName;
			HandlePlus(_product, _customer);
		}

		void HandlePlus(String productId, String customerId)
		{
			var _task = new TaskShoppingAddProductToCart();
			
			_task.AddShoppingProduct = productId;
			_task.AddCartCustomerCode = customerId;
			_task.OnQueryCompleted += _task_OnPlusCompleted;
			_task.RunAsync();
		}

		/// <summary>
		/// Same refresh as _task_OnMinusCompleted: the list reloads through
		/// _task_OnQueryListCompleted.
		/// </summary>
		void _task_OnPlusCompleted(TaskShoppingAddProductToCart sender,
			SecurityActionResultMessage<string> result)
		{
			if (!PageStack.IsValidResult(result))
			{
				return;
			}

			var _task = new TaskShoppingGetList();

			_task.OnQueryCompleted += _task_OnQueryListCompleted;
			_task.RunAsync();
		}

		/// <summary>
		/// Same behavior as _task_GetListQueryCompleted: store the result and bind it without a
		/// separator.
		/// </summary>
		void _task_QueryPlusCompleted(TaskShoppingGetList sender,
			SecurityActionResultMessage<ShoppingProductMessage[]> result)
		{
			if (!PageStack.IsValidResult(result))
			{
				return;
			}

			if (result.Result.Count() >= 0)
			{
				_ProductList = result.Result.ToArray();
			}

			lstCatalog.ItemsSource = _ProductList;
		}
		
		void SwitchTapGestureRecognizer_Tapped(object sender, EventArgs e)
		{
			// The caption is chosen from the visibility before the toggle, so it names the layout
			// being left, which is the one the next tap returns to.
			SwitchCatalog.Text = LayoutHorizontal.IsVisible ? "Switch to Horizontal View" : "Switch to Vertical view";
			
			if (!LayoutHorizontal.IsVisible)
			{
				LayoutHorizontal.IsVisible = true;
				LayoutVertical.IsVisible = false;

				
				// When switching to horizontal with categories loaded, the first picker entry is
				// selected, which _task_OnQueryCompleted makes the "ALL CATEGORIES" item; the
				// early return on an empty picker comes after the layouts are already toggled.
				if(pkrCatalog.ItemsSource != null)
				{
					if(pkrCatalog.Items.Count <= 0)
						return;

					var _currentItem = pkrCatalog.Items[0];
					pkrCatalog.SelectedItem = _currentItem;
					
				}
			}
			else
			{
				LayoutHorizontal.IsVisible = false;
				LayoutVertical.IsVisible = true;
			}
		}

		/// <summary>
		/// Overload for the cart-product task: stores the result in _ProductList without rebinding
		/// the list view.
		/// </summary>
		void _task_OnQueryListCompleted(TaskShoppingGetCartProduct sender,
			SecurityActionResultMessage<ShoppingProductMessage[]> result)
		{
			if (!PageStack.IsValidResult(result))
			{
				return;
			}

			if (result.Result.Count() >= 0)
			{
				_ProductList = result.Result.ToArray();
			}
		}
		
		#endregion
	}
}
