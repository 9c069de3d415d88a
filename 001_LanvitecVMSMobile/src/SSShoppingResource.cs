/*
 * Builds the shopping catalogue from SSGlobal.SSResource.ShoppingJSON. Each entry in Categories
 * becomes an SSShoppingCategory whose Items are parsed products. Product images become URLs under
 * SETTING_DOMAIN_IMAGE, and each product's Details list is filled from its Details array. Any
 * exception is swallowed by the constructor, so a failure midway keeps what was parsed up to that
 * point.
 */
using System;
using System.Collections.Generic;
using System.Json;

using static Lanvitec.VMS.Mobile.SSShopping;

namespace Lanvitec.VMS.Mobile
{
	public class SSShoppingResource
	{
		private string m_StrShoppingJSON = "";
		public List<SSShoppingCategory> Categories = new List<SSShoppingCategory>();

		public SSShoppingResource()
		{
			try
			{
				this.ReadFromResource();
				this.ParseJSON();
			}
			catch
			{
			}
		}

		private void ReadFromResource()
		{
			this.m_StrShoppingJSON = SSGlobal.SSResource.ShoppingJSON;
		}

		private void ParseJSON()
		{
			JsonValue jCategories = JsonValue.Parse(this.m_StrShoppingJSON)["Categories"];

			for (int i = 0; i < jCategories.Count; i++)
			{
				JsonValue jCategory = jCategories[i];
				this.ParseCategory(jCategory);
			}
		}

		private void ParseCategory(JsonValue jsonCategory)
		{
			// These four fields are cast directly, so a missing key throws and stops the whole
			// parse.
			string StrGUID = (string)jsonCategory["GUID"];
			string StrCode = (string)jsonCategory["Code"];
			string StrName = (string)jsonCategory["Name"];
			string StrImage = (string)jsonCategory["Image"];

			SSShoppingCategory oCategory = new SSShoppingCategory()
			{
				GUID = StrGUID,
				Code = StrCode,
				Name = StrName,
				Image = StrImage
			};

			// The category is added before its items are parsed, so if an item throws, it stays in
			// Categories with the items read so far.
			this.Categories.Add(oCategory);

			JsonValue jProducts = jsonCategory["Items"];

			for (int i = 0; i < jProducts.Count; i++)
			{
				JsonValue jProduct = jProducts[i];
				oCategory.Items.Add(this.ParseProduct(jProduct));
			}
		}

		private SSShoppingProduct ParseProduct(JsonValue jsonProduct)
		{
			string StrProductGUID = SSJSON.GetStringFromJSONObject(jsonProduct, "ProductGUID", "");
			string StrProductCode = SSJSON.GetStringFromJSONObject(jsonProduct, "ProductCode", "");
			string StrProductName = SSJSON.GetStringFromJSONObject(jsonProduct, "ProductName", "");
			string StrProductCategoryGUID = SSJSON.GetStringFromJSONObject(jsonProduct, "ProductCategoryGUID", "");
			string StrProductCategoryCode = SSJSON.GetStringFromJSONObject(jsonProduct, "ProductCategoryCode", "");
			string StrProductCategoryName = SSJSON.GetStringFromJSONObject(jsonProduct, "ProductCategoryName", "");
			// A price without a value falls back to 0. The date on 1001 is read with no fallback
			// argument.
			decimal dclProductPrice = SSJSON.GetDecimalFromJSONObject(jsonProduct, "ProductPrice", 0);

			string StrProductDescription = SSJSON.GetStringFromJSONObject(jsonProduct, "ProductDescription", "");
			string StrProductDescriptionHTML = SSJSON.GetStringFromJSONObject(jsonProduct, "ProductDescriptionHTML", "");

			string StrProductCartMessage = SSJSON.GetStringFromJSONObject(jsonProduct, "ProductCartMessage", "");
			DateTime dttTimeAdded = SSJSON.GetDateTimeFromJSONObject(jsonProduct, "DateTimeAdded");

			string StrBrand = SSJSON.GetStringFromJSONObject(jsonProduct, "Brand", "");
			string StrMadeIn = SSJSON.GetStringFromJSONObject(jsonProduct, "MadeIn", "");

			string StrShopGUID = SSJSON.GetStringFromJSONObject(jsonProduct, "ShopGUID", "");
			string StrShopName = SSJSON.GetStringFromJSONObject(jsonProduct, "ShopName", "");
			string StrShopImage = SSJSON.GetStringFromJSONObject(jsonProduct, "ShopImage", "");

			SSShoppingProduct oProduct = new SSShoppingProduct()
			{
				ProductGUID = StrProductGUID,
				ProductCode = StrProductCode,
				ProductName = StrProductName,
				ProductCategoryGUID = StrProductCategoryGUID,
				ProductCategoryCode = StrProductCategoryCode,
				ProductCategoryName = StrProductCategoryName,
				ProductDescription = StrProductDescription,
				ProductDescriptionHTML = StrProductDescriptionHTML,
				ProductPrice = dclProductPrice,
				ProductCartMessage = StrProductCartMessage,
				ProductTimeAdded = dttTimeAdded,
				Brand = StrBrand,
				MadeIn = StrMadeIn,
				ShopGUID = StrShopGUID,
				ShopName = StrShopName,
				ShopImage = StrShopImage,
			};

			// Images and Details are required arrays. An image name "a.jpg" becomes
			// SETTING_DOMAIN_IMAGE followed by "/a.jpg".
			JsonValue jImages = jsonProduct["Images"];
			for (int i = 0; i < jImages.Count; i++)
			{ 
				string StrImage = (string)jImages[i];
				oProduct.Images.Add(SSSetting.SETTING_DOMAIN_IMAGE + "/" + StrImage);
			}

			var jDetails = jsonProduct["Details"];
			// Details are parsed after Images is filled, and they read product.ImageMain. The
			// method adds to the same object and returns it.
			oProduct = this.ParseProductDetail(oProduct, jDetails);

			return oProduct;
		}

		private SSShoppingProduct ParseProductDetail(SSShoppingProduct product, JsonValue jsonDetails)
		{
			for (int i = 0; i < jsonDetails.Count; i++)
			{
				var jDetail = jsonDetails[i];

                var StrImage = SSJSON.GetStringFromJSONObject(jDetail, "ProductDetailImage", "");
                // A blank or whitespace-only detail image falls back to the product's ImageMain
                // instead of a bare domain URL.
                var HasImage = StrImage.Trim().Length > 0;

                var StrImageURL = SSSetting.SETTING_DOMAIN_IMAGE + "/" + StrImage;

				var StrGUID = SSJSON.GetStringFromJSONObject(jDetail, "ProductDetailGUID", "");
				var StrDescription = SSJSON.GetStringFromJSONObject(jDetail, "ProductDetailDescription", "");
				var dclPrice = SSJSON.GetDecimalFromJSONObject(jDetail, "ProductDetailPrice", 0);

				product.Details.Add(new SSShoppingProductDetail()
				{
					Product = product,
					GUID = StrGUID,
					Description = StrDescription,
					Price = dclPrice,
                    Image = HasImage ? StrImageURL : product.ImageMain,
				});
			}

			// A product with an empty Details array gets one detail copying its GUID, name, price
			// and main image, flagged IsFakeDetail. As a result, Details never ends up empty.
			if (product.Details.Count <= 0)
			{
				product.Details.Add(new SSShoppingProductDetail()
				{
					Product = product,
					GUID = product.ProductGUID,
					Description = product.ProductName,
					Price = product.ProductPrice,
					Image = product.ImageMain,
					IsFakeDetail = true
				});
			}

			return product;
		}

		/// <summary>
		/// Builds a fixed MCASH category with one product whose two images are plain local names,
		/// not domain-prefixed, and appends it to Categories.
		/// </summary>
		private void AddMCash()
		{
			SSShoppingCategory oCategory = new SSShoppingCategory();
			oCategory.Code = "MCASH";
			oCategory.Image = "mcash.png";
			oCategory.GUID = "";
			oCategory.Name = "MCash Payment";

			SSShoppingProduct oProduct = new SSShoppingProduct();
			oProduct.ProductCode = "MCASH99";
			oProduct.ProductDescription = "";
			oProduct.ProductName = "99 Speedmart";

			oProduct.Images.Add("mcash.png");
			oProduct.Images.Add("speedmart99.png");

			oCategory.Items.Add(oProduct);

			this.Categories.Add(oCategory);
		}
	}
}
