/*
 * Loads one shop product's details and lays out its variant selection, prices and list view. The
 * constructor only stores the product and brand ids and locks the page behind a busy indicator.
 * OnAppearing sends those ids to the server, copies the returned variations and specifications
 * into local lists, then narrows the variants level by level through CallVariantSecond and
 * CallVariantThird. At each level it takes the first matching value. The deepest level reached
 * sets the price and quantity labels and builds lstProductDetail twice through
 * QrequestDynamicObjectResponse. The number of levels followed is decided by
 * productData.multiattributes.Count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Lanvitec.Security;
using Xamarin.Forms;
using Xamarin.Forms.StyleSheets;
using Xamarin.Forms.Xaml;

namespace Lanvitec.VMS.Mobile
{
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class frmShoppingProductDetail : SSContentPage
{
string shoppingOverview = "";
string brandOverview = "";
string shopOverview = "";
string productHTML = "";
string productOverview = "";
string merchantName = "";
string brandName = "";

/// <summary>
/// Filled by the constructor and serialized into the request in OnAppearing.
/// </summary>
ParameterProduct reqParam = new ParameterProduct ();
Product productData = new Product ();

/// <summary>
/// Overwritten on every pass of the first variation loop, so afterwards it holds the narrowed
/// result for the last variation's first-attribute value.
/// </summary>
ProductVariations productVariation = new ProductVariations ();

RecommededCategory categoryData = new RecommededCategory ();

List<Product> recommededItemSet = new List<Product> ();

List<Specifications> specifications = new List<Specifications> ();

/// <summary>
/// variantData holds one copy per server variation, and every copy is flagged first-selected.
/// selectedVariant gains one entry per attribute level picked, in level order.
/// </summary>
List<Variant> variantData = new List<Variant> ();
List<Variant> selectedVariant = new List<Variant> ();

/// <summary>
/// Each list build inserts at index 0, so element 0 is always the most recently inserted product.
/// </summary>
List<Product> productArrayData = new List<Product> ();

/// <summary>
/// Each templated item is an image bound to its item's URL property. Each item gets its own tap
/// recognizer, which opens the gallery.
/// </summary>
DataTemplate LoadDataTemplate () {
  return new DataTemplate (() => {
    Image productImageData = new Image {
      HorizontalOptions = LayoutOptions.FillAndExpand,
      VerticalOptions = LayoutOptions.FillAndExpand,
      HeightRequest = 400
    };
    productImageData.SetBinding (Image.SourceProperty, new Binding ("URL"));

    var tapGestureRecognizer = new TapGestureRecognizer();
tapGestureRecognizer.Tapped += TapGestureRecognizer_Tapped;
productImageData.GestureRecognizers.Add(tapGestureRecognizer);
    StackLayout itemLayout = new StackLayout {
      HorizontalOptions = LayoutOptions.FillAndExpand,
        VerticalOptions = LayoutOptions.FillAndExpand,
        Children = {
          productImageData
        }
    };
    ContentView cvData = new ContentView ();
    cvData.Content = itemLayout;
    return cvData;
  });

}

TapGestureRecognizer tapGestureReccoginzer = new TapGestureRecognizer ();
int selectedImageIndex = 0;

/// <summary>
/// Opens the gallery popup for the whole product, starting at selectedImageIndex. The push is not
/// awaited, so the handler returns at once.
/// </summary>
void TapGestureRecognizer_Tapped (object sender, EventArgs e) {
  viewGallery gView = new viewGallery (productData, selectedImageIndex);
  Navigation.PushPopupAsync (gView);
}

/// <summary>
/// No fetch happens here. The app stays disabled with the spinner showing until OnAppearing
/// finishes or returns early.
/// </summary>
public frmShoppingProductDetail (int clickProductID, string clickBrandID) {
  InitializeComponent ();

  reqParam.productid = clickProductID;
  reqParam.brandid = clickBrandID;

  DisableAppFunction ();
  GoActivityIndicator (true);

}

/// <summary>
/// Runs on every appearance, so the fetch repeats each time. The three lists cleared below start
/// empty again, but productArrayData is not cleared and gains another front entry on each
/// appearance.
/// </summary>
protected async override void OnAppearing () {
  base.OnAppearing ();

  RequestParams req = new RequestParams ();
  req.Params = reqParam;

  string strReq = JsonConvert.SerializeObject (req);
  GoActivityIndicator (true);
  string respProductDetailFromServer = await QRedirectVariableJsonResponse (APP_MODULE.MD_SHOPPING, APP_ACTION.ACT_GETPRODUCTDETAIL, strReq, true, null);
  Console.WriteLine ("respProductDetailFromServer:" + respProductDetailFromServer);
  // The aggregated response carries a single Product in its products property.
  ResponseProductDetailData productProcessedData = QShopAggregateProductDetail (respProductDetailFromServer);
  GoActivityIndicator (false);
  productData = productProcessedData.products;

  variantData.Clear ();
  specifications.Clear ();
  selectedVariant.Clear ();

  // A product without variations gets only its quantity buttons disabled. No labels, list view or
  // item count are set before the app is re-enabled.
  if (productData.variations == null) {
    MinusIcon.IsEnabled = false;
    PlusIcon.IsEnabled = false;
    EnableAppFunction ();
    return;
  }
  
  // Each copy takes its productid from the first entry of that variation's narrowed result. The
  // second and third selection flags start false.
  foreach (Variant variantEach in productData.variations) {
    productVariation = ValidateVariantAttribute (productData, productData.variations, variantEach.attrvaluefirstid);
    Variant var = new Variant ();
    var.id = variantEach.id;
    var.productid = productVariation.identifier[0].productid;
    var.attrfirstname = variantEach.attrfirstname;
    var.attrvaluefirstname = variantEach.attrvaluefirstname;
    var.attrvaluefirstid = variantEach.attrvaluefirstid;
    var.isselectedfirst = true;
    var.attrsecondname = variantEach.attrsecondname;
    var.attrvaluesecondname = variantEach.attrvaluesecondname;
    var.attrvaluesecondid = variantEach.attrvaluesecondid;
    var.isselectedsecond = false;
    var.attrthirdname = variantEach.attrthirdname;
    var.attrvaluethirdname = variantEach.attrvaluethirdname;
    var.attrvaluethirdid = variantEach.attrvaluethirdid;
    var.isselectedthird = false;
    var.qty = variantEach.qty;
    var.price = variantEach.price;
    variantData.Add (var);
  }

  foreach (Specifications specList in productData.productspecification) {
    Specifications attSpecList = new Specifications ();

    attSpecList.attrSpecificationName = specList.attrSpecificationName;
    attSpecList.attrSpecificationValue = specList.attrSpecificationValue;
    specifications.Add (attSpecList);
  }
  
  // Picks the first identifier entry whose first-attribute id matches the narrowed result. The
  // break means at most one entry is selected per appearance.
  foreach (Variant varList in productVariation.identifier) {
    if (varList.attrvaluefirstid.Equals (productVariation.attrvaluefirstid)) {
      varList.isselectedfirst = true;

      selectedVariant.Add (varList);
      // A count of 2 stops at this level, 3 continues to the second level, and 4 or more reaches
      // the third.
      if (productData.multiattributes.Count > 2) {
        // The first value in attrsecondid becomes the default second-attribute choice.
        CallVariantSecond (productVariation.attrsecondid.ElementAt (0).Value, productVariation);
      } else {
        // Unit price comes from identifier[0], while the total and quantity come from the matched
        // entry.
        lblPrice.Text = productVariation.identifier[0].price;
        lblTotalPrice.Text = varList.price;
        lblQuantity.Text = varList.qty;

        // arrayBrandID becomes the product's own searchkeyword list, so writing slot 0 changes
        // productData.searchkeyword too.
        ArrayList arrayBrandID = new ArrayList ();
        arrayBrandID = productData.searchkeyword;
        arrayBrandID[0] = brandName;
        QrequestDynamicObjectResponse helper = new QrequestDynamicObjectResponse (lstProductDetail, productVariation.attrvaluefirstid, arrayBrandID, productData, variantData, cmdCart, productVariation);
        helper.QCurateMemberBrandingDetailListView ();

        // productArrayData[0] is productData here, so its slot 1 is copied into slot 0 of the same
        // list. This needs at least two keywords.
        productArrayData.Insert (0, productData);
        arrayBrandID[0] = productArrayData[0].searchkeyword[1];
        helper = new QrequestDynamicObjectResponse (lstProductDetail, qProductListTemplate.LIST_HEADER_MEMBER_BRANDING_BOOKLIST, arrayBrandID, productData, variantData, cmdCart, productVariation);
        helper.QCurateMemberBrandingDetailListView ();
      }

      break;
    }
  }

  // Also reached when no identifier entry matched, in which case labels and the list keep their
  // earlier content.
  IncreaseItemCountChanged ();

  EnableAppFunction ();
}

void INCREASE_CART_COUNT (object sender, EventArgs e) {
  IncreaseItemCountChanged ();
}

/// <summary>
/// Narrows the variations by the chosen first and second values. It marks the matching entry
/// second-selected and recurses to the third level when a fourth attribute exists.
/// </summary>
void CallVariantSecond (string attrSecondValue, ProductVariations productVariation) {
  ProductVariations variantSecondData = new ProductVariations ();

  variantSecondData = ValidateVariantAttribute (productData, productData.variations, productVariation.attrvaluefirstid, attrSecondValue);

  foreach (Variant variSecondList in variantSecondData.identifier) {
    if (variSecondList.attrvaluefirstid.Equals (productVariation.attrvaluefirstid)) {
      // Copies the first-level flag from the head of the first-level result onto entries with the
      // same first value.
      variSecondList.isselectedfirst = productVariation.identifier[0].isselectedfirst;
    }
    if (variSecondList.attrvaluesecondid.Equals (variantSecondData.attrvaluesecondid)) {
      variSecondList.isselectedsecond = true;

      selectedVariant.Add (variSecondList);

      if (productData.multiattributes.Count > 3) {
        CallVariantThird (variantSecondData.attrthirdid.ElementAt (0).Value, variantSecondData);
      } else {
        lblPrice.Text = variSecondList.price;
        lblTotalPrice.Text = variSecondList.price;
        lblQuantity.Text = variSecondList.qty;

        Product productResultData = new Product ();

        // productResultData refers to productData itself, so the next line replaces
        // productData.variations with the first-level identifier list.
        productResultData = productData;

        productResultData.variations = productVariation.identifier;

        ArrayList arrayBrandID = new ArrayList ();
        arrayBrandID = productData.searchkeyword;
        arrayBrandID[0] = brandName;
        // The helper receives the first-level productVariation parameter, not the second-level
        // result.
        QrequestDynamicObjectResponse helper = new QrequestDynamicObjectResponse (lstProductDetail, variantSecondData.attrvaluefirstid, arrayBrandID, productData, variantData, cmdCart, productVariation);
        helper.QCurateMemberBrandingDetailListView ();

        productArrayData.Insert (0, productResultData);
        arrayBrandID[0] = productArrayData[0].searchkeyword[1];
        helper = new QrequestDynamicObjectResponse (lstProductDetail, qProductListTemplate.LIST_HEADER_MEMBER_BRANDING_BOOKLIST, arrayBrandID, productData, variantData, cmdCart, productVariation);
        helper.QCurateMemberBrandingDetailListView ();
      }

      break;
    }
  }
}
/// <summary>
/// Deepest level: narrows by all three values. The kept entry must match both earlier ids and
/// inherits its first and second flags from the head of the second-level result.
/// </summary>
void CallVariantThird (string attrThirdValue, ProductVariations variantSecondData) {
  ProductVariations variantThirdList = ValidateVariantAttribute (productData, productData.variations, variantSecondData.attrvaluefirstid, variantSecondData.attrvaluesecondid, attrThirdValue);

  foreach (Variant variThirdData in variantThirdList.identifier) {
    if ((variThirdData.attrvaluefirstid.Equals (variantSecondData.attrvaluefirstid)) && (variThirdData.attrvaluesecondid.Equals (variantSecondData.attrvaluesecondid))) {
      variThirdData.isselectedfirst = variantSecondData.identifier[0].isselectedfirst;
      variThirdData.isselectedsecond = variantSecondData.identifier[0].isselectedsecond;
      variThirdData.isselectedthird = true;

      selectedVariant.Add (variThirdData);

      lblPrice.Text = variThirdData.price;
      lblTotalPrice.Text = variThirdData.price;
      lblQuantity.Text = variThirdData.qty;

      Product productResultData = new Product ();

      productResultData = productData;

      // This replaces productData.variations with the second-level identifier list, because
      // productResultData and productData are the same object.
      productResultData.variations = variantSecondData.identifier;
      ArrayList arrayBrandID = new ArrayList ();
      arrayBrandID = productData.searchkeyword;
      arrayBrandID[0] = brandName;
      // productVariation here is the field set in OnAppearing, as this method has no parameter of
      // that name.
      QrequestDynamicObjectResponse helper = new QrequestDynamicObjectResponse (lstProductDetail, variantThirdList.attrvaluefirstid, arrayBrandID, productData, variantData, cmdCart, productVariation);
      helper.QCurateMemberBrandingDetailListView ();

      productArrayData.Insert (0, productResultData);
      arrayBrandID[0] = productArrayData[0].searchkeyword[1];
      helper = new QrequestDynamicObjectResponse (lstProductDetail, qProductListTemplate.LIST_HEADER_MEMBER_BRANDING_BOOKLIST, arrayBrandID, productData, variantData, cmdCart, productVariation);
      helper.QCurateMemberBrandingDetailListView ();
      break;
    }
  }
}

void FillEmptyData () {
}

}
}
