/*
 * Builds the operator catalogue from SSGlobal.SSResource.OperatorJSON. The constructor reads the
 * text, parses payees.payee into SSOperator objects, and keeps only those that WantedObject
 * accepts for the requested type. Kept operators get their denoms, either directly or through
 * products, plus advertisements and an optional Other Amount entry. ParseAdvertisement then
 * gathers the ads of kept operators into Advertisement. The lookups by code return an empty string
 * when nothing matches.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Json;

namespace Lanvitec.VMS.Mobile
{
	public class SSOperatorResource
	{
		private string m_StrOperatorJSON = "";
		public List<SSOperator> LstOperator = new List<SSOperator>();
        public ObservableCollection<SSObjectAdvertisement> Advertisement = new ObservableCollection<SSObjectAdvertisement>();

		private OperatorType m_OperatorType = OperatorType.Unknown;

		public SSOperatorResource(OperatorType operatorType = OperatorType.Unknown)
		{
			this.m_OperatorType = operatorType;

			this.ReadFromResource();
			this.ParseJSON();
			this.ParseAdvertisement();
		}

		private void ReadFromResource()
		{
			this.m_StrOperatorJSON = SSGlobal.SSResource.OperatorJSON;
		}

		private void ParseJSON()
		{
			// No catch surrounds this parse, so malformed JSON or a missing payees.payee path
			// throws out of the constructor.
			JsonValue jPayee = JsonValue.Parse(this.m_StrOperatorJSON)["payees"]["payee"];

			for (int i = 0; i < jPayee.Count; i++)
			{
				JsonValue jOperator = jPayee[i];
				// The code, name and image fields are cast directly and required. The other fields
				// go through SSJSON helpers given a fallback. A flag counts as set only when its
				// value is exactly 1.
				string StrCode = (string)jOperator["code"];
				string StrName = (string)jOperator["name"];
				string StrSubName = SSJSON.GetStringFromJSONObject(jOperator, "subname", "");
				string StrImage = (string)jOperator["image"];
				bool IsFlexi = SSJSON.GetIntFromJSONObject(jOperator, "flexi", 0) == 1;
				bool IsSoftpin = SSJSON.GetIntFromJSONObject(jOperator, "softpin", 0) == 1;
				bool IsGamePin = SSJSON.GetIntFromJSONObject(jOperator, "gamepin", 0) == 1;
				bool IsShoppingVoucher = SSJSON.GetIntFromJSONObject(jOperator, "digitalvoucher", 0) == 1;
			    bool isIDD = SSJSON.GetIntFromJSONObject(jOperator, "idd", 0) == 1;

				bool isCovid = SSJSON.GetIntFromJSONObject(jOperator, "iscovid", 0) == 1;
				bool isAlphaNumeric = SSJSON.GetIntFromJSONObject(jOperator, "alphanumeric", 0) == 1;
                string type = SSJSON.GetStringFromJSONObject(jOperator, "type", "");

                bool isOtherAmount = SSJSON.GetIntFromJSONObject(jOperator, "otheramount", 0) == 1;
                
                string StrSoftpinInstruction = SSJSON.GetStringFromJSONObject(jOperator, "softpin_instruction", "");
                string StrSoftpinHelpline = SSJSON.GetStringFromJSONObject(jOperator, "softpin_helpline", "");
                string StrSoftpinTNC = SSJSON.GetStringFromJSONObject(jOperator, "softpin_tnc", "");

				SSOperator oOperator = new SSOperator();
				oOperator.Name = StrName;
				oOperator.SubName = StrSubName;
				oOperator.Code = StrCode;
				oOperator.Image = StrImage;
				oOperator.IsFlexi = IsFlexi;
				// A payee marked with both softpin 1 and digitalvoucher 1 gets IsSoftpin false. It
				// is therefore kept for ShoppingVoucher but not for Softpin.
				oOperator.IsSoftpin = (IsSoftpin && !IsShoppingVoucher);
				oOperator.IsGamePin = IsGamePin;
				oOperator.IsShoppingVoucher = IsShoppingVoucher;
				oOperator.IsIDD = isIDD;
				oOperator.IsCovid = isCovid;
				oOperator.IsAlphaNumeric = isAlphaNumeric;
			    oOperator.Type = type;
                oOperator.IsOtherAmount = isOtherAmount;

                oOperator.SoftpinInsturction = StrSoftpinInstruction;
                oOperator.SoftpinHelpline = StrSoftpinHelpline;
                oOperator.SoftpinTNC = StrSoftpinTNC;

				// Every operator is tagged with the requested type, including Unknown.
				oOperator.OperatorType = this.m_OperatorType;

				// A rejected payee is skipped whole, and its products, denoms and advertisements
				// are never read.
				if (this.WantedObject(oOperator))
				{
					JsonValue jProducts = SSJSON.GetJsonValueFromJSONObject(jOperator, "products");

					// With products, each product's denoms go into that product's Denoms while the
					// owner passed to SSOperatorDenom remains the payee. Without products, the
					// payee holds its own denoms.
					if (jProducts != null)
					{
						for (int x = 0; x < jProducts.Count; x++)
						{
							JsonValue jProduct = jProducts[x];

							SSOperator oProduct = new SSOperator();
							oProduct.Code = SSJSON.GetStringFromJSONObject(jProduct, "code", "");
							oProduct.Name = SSJSON.GetStringFromJSONObject(jProduct, "name", "");
							oProduct.Image = SSJSON.GetStringFromJSONObject(jProduct, "image", "");

							oOperator.Products.Add(oProduct);

							this.ParseJSONDenom(oOperator, oProduct, jProduct);
						}
					}
					else
					{
						this.ParseJSONDenom(oOperator, oOperator, jOperator);
					}

					JsonValue jAds = SSJSON.GetJsonValueFromJSONObject(jOperator, "advertisements");
					if (jAds != null)
					{
						for (int x = 0; x < jAds.Count; x++)
						{
							string StrAdImage = SSJSON.GetStringFromJSONObject(jAds[x], "image", "");
							string StrLink = SSJSON.GetStringFromJSONObject(jAds[x], "link", "");
							string StrType = SSJSON.GetStringFromJSONObject(jAds[x], "type", "");
							string StrOperatorType = SSJSON.GetStringFromJSONObject(jAds[x], "optype", "");

							oOperator.Advertisements.Add(new SSObjectAdvertisement()
							{
								ImageURL = StrAdImage,
								LinkURL = StrLink,
								Type = StrType,
								OperatorType = StrOperatorType
							});
						}
					}

					//add other amount button
					if (isOtherAmount)
					{
						// The Other Amount entry is appended after any parsed denoms, so it comes
						// last. When products exist, it sits on the payee rather than on a
						// product.
						SSOperatorDenom denom = new SSOperatorDenom(oOperator);
						denom.OperatorCode = oOperator.Code;
						denom.OperatorName = oOperator.Name;
						denom.Image = oOperator.Image;
						denom.Code = oOperator.Code;
						denom.Name = "Other Amount";
						denom.IsFlexi = true;
						denom.IsOtherAmount = true;
						oOperator.Denoms.Add(denom);
					}

					this.LstOperator.Add(oOperator);
				}
			}
		}

		private void ParseJSONDenom(SSOperator ops, SSOperator obj, JsonValue json)
		{
			JsonValue jDenoms = SSJSON.GetJsonValueFromJSONObject(json, "denoms");
			// The list may be nested as denoms.denom or be the denoms value itself. When the
			// nested lookup yields null, denoms is iterated instead. When that is null too,
			// nothing is added.
			JsonValue jDenom = SSJSON.GetJsonValueFromJSONObject(jDenoms, "denom");

			if (jDenom == null)
			{
				jDenom = jDenoms;
			}

			if (jDenom != null)
			{
				for (int i = 0; i < jDenom.Count; i++)
				{
					JsonValue jValue = jDenom[i];
					SSOperatorDenom denom = new SSOperatorDenom(ops);
					denom.OperatorCode = obj.Code;
					denom.OperatorName = obj.Name;
					denom.Image = obj.Image;
					denom.Code = SSJSON.GetStringFromJSONObject(jValue, "code", "");
					denom.Name = SSJSON.GetStringFromJSONObject(jValue, "name", "");
					denom.SubName = SSJSON.GetStringFromJSONObject(jValue, "subname", "");
					denom.IsSoftpin = SSJSON.GetIntFromJSONObject(jValue, "softpin", 0) == 1;
					// Here flexi falls back to 1, unlike the payee-level fallback of 0, so a denom
					// without the field is flexi.
					denom.IsFlexi = SSJSON.GetIntFromJSONObject(jValue, "flexi", 1) == 1;
					// The case-insensitive comparison makes "payment" count as a payment denom.
					denom.IsPayment = string.Compare(SSJSON.GetStringFromJSONObject(jValue, "type", ""), "PAYMENT", true) == 0;
					denom.Pricing = SSJSON.GetStringFromJSONObject(jValue, "pricing", "");
					denom.Value = SSJSON.GetStringFromJSONObject(jValue, "value", "");
                    denom.ExtraReference = SSJSON.GetStringFromJSONObject(jValue, "extra_reference", "").Trim();
                    // Besides trimming, tab characters are removed from the additional info.
                    denom.AdditionalInfo = SSJSON.GetStringFromJSONObject(jValue, "additional_info", "").Trim().Replace("\t", "");
					obj.Denoms.Add(denom);
				}
			}
		}

		private void ParseAdvertisement()
		{
			// This runs after ParseJSON, so only the advertisements of kept operators are
			// collected, in operator order and then ad order.
			for (int i = 0; i < this.LstOperator.Count; i++)
			{
				SSOperator oOperator = LstOperator[i];

				for (int x = 0; x < oOperator.Advertisements.Count; x++)
				{
					this.Advertisement.Add(oOperator.Advertisements[x]);
				}
			}
		}

		/// <summary>
		/// With Unknown every payee is kept. With any other type, only payees carrying the matching
		/// flag are kept.
		/// </summary>
		private bool WantedObject(SSOperator ops)
		{
			if (m_OperatorType == OperatorType.Mobile && ops.IsFlexi)
			{
				return true;
			}

			if (m_OperatorType == OperatorType.Softpin && ops.IsSoftpin)
			{
				return true;
			}

			if (m_OperatorType == OperatorType.GamePin && ops.IsGamePin)
			{
				return true;
			}

			if (m_OperatorType == OperatorType.International && ops.IsIDD)
			{
				return true;
			}

			if (m_OperatorType == OperatorType.ShoppingVoucher && ops.IsShoppingVoucher)
			{
				return true;
			}

			if (m_OperatorType == OperatorType.Unknown)
			{
				return true;
			}

			return false;
		}

		public string GetImageByOperator(string StrCode)
		{
			string StrImage = "";

			try
			{
				// Find returns null when no code matches. The resulting exception is swallowed,
				// leaving an empty string. With duplicate codes, the first match wins.
				StrImage = this.LstOperator.Find(x => x.Code == StrCode).Image;
			}
			catch
			{
			}

			return StrImage;
		}

		public string GetNameByOperator(string StrCode)
		{
			string StrName = "";

			try
			{
				// This follows the same rule as the image lookup: no match gives an empty string,
				// and the first duplicate wins.
				StrName = this.LstOperator.Find(x => x.Code == StrCode).Name;
			}
			catch
			{
			}

			return StrName;
		}
	}
}
