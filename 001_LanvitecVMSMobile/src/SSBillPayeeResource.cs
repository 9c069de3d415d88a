/*
 * Builds the in-memory payee catalogue for bill payment from a JSON string held in the app
 * resources, then puts the user's saved favourite payees at its front. The constructor fixes the
 * order: the JSON text is read, parsed into LstPayee, and only then are favourites matched against
 * that parsed list and the saved favourite setting rewritten. Later lookups by code scan LstPayee
 * from the front, so a favourite copy is found before its regular entry.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using System.Json;
using System.Collections.Generic;

namespace Lanvitec.VMS.Mobile
{
	// This is the class to encapsulate all the data involving bill payment
	public class SSBillPayeeResource
	{
		/// <summary>
		/// Raw JSON text; only ParseJSON reads it.
		/// </summary>
		private string m_StrPayeeJSON = "";
		/// <summary>
		/// Holds the favourite clones first, then every parsed payee in JSON order.
		/// </summary>
		public List<SSBillPayee> LstPayee = new List<SSBillPayee>();

		public SSBillPayeeResource()
		{
			ReadFromResource();
			ParseJSON();
			ReadFromFavourite();
		}

		private void ReadFromResource()
		{
			m_StrPayeeJSON = SSGlobal.SSResource.BillPayeeJSON;
		}

		/// <summary>
		/// Matches each saved code ignoring case. A code with no payee makes Find return null, the
		/// Clone call then throws, and the catch skips that code. Each clone is inserted at index
		/// 0, so the saved order is reversed: favourites A, B give B, A, then the full catalogue.
		/// The setting is overwritten with only the matched codes, in the catalogue's own casing,
		/// so codes with no payee are dropped.
		/// </summary>
		private void ReadFromFavourite()
		{
			List<string> LstFavourite = SSSetting.SETTING_BILLPAYMENT_TOP_LIST;
			List<string> LstConfirmedFavourite = new List<string>();
			
			foreach (string StrFav in LstFavourite)
			{
				try
				{
					// The clone is altered rather than the original, so the payee still appears
					// under its own category as well.
					SSBillPayee Payee = (SSBillPayee)LstPayee.Find(delegate(SSBillPayee p) { return string.Compare(p.Code, StrFav, true) == 0; }).Clone();
					Payee.Category = "Favourite";
					Payee.IsFavourite = true;
					LstPayee.Insert(0, Payee);
					LstConfirmedFavourite.Add(Payee.Code);
				}
				catch
				{
				}
			}
			SSSetting.SETTING_BILLPAYMENT_TOP_LIST = LstConfirmedFavourite;
		}

		private void ParseJSON()
		{
			// Expects a root "payees" object holding a "payee" array. A parse failure is not
			// caught here and escapes the constructor.
			JsonValue payees = JsonValue.Parse(m_StrPayeeJSON)["payees"]["payee"];
			for(int i=0; i<payees.Count; i++)
			{
				JsonValue jsonPayee = payees[i];
				// code, name and image are read by direct cast, while the optional fields go
				// through SSJSON helpers that supply defaults.
				string code = (string)jsonPayee["code"];
				string name = (string)jsonPayee["name"];
				string subName = SSJSON.GetStringFromJSONObject(jsonPayee, "subname", "");
				string image = (string)jsonPayee["image"];
				string category = SSJSON.GetStringFromJSONObject(jsonPayee, "category", "");
				string specialMessage = SSJSON.GetStringFromJSONObject(jsonPayee, "specialmessage", "");
				// Only the integer 1 enables validation; a missing key or any other value gives
				// false.
				bool hasValidation = SSJSON.GetIntFromJSONObject(jsonPayee, "validateaccount", 0) == 1;

				SSBillPayee payee = new SSBillPayee();
				payee.Name = name;
				payee.Code = code;
				payee.SubName = subName;
				payee.Image = image;
				payee.Category = category;
				payee.SpecialMessage = specialMessage;
				payee.HasValidation = hasValidation;
				payee.Customization = ParseCustomization(jsonPayee);
				LstPayee.Add(payee);
			}
		}

		/// <summary>
		/// With no "customize" key, the default validation object is returned unchanged. Missing
		/// fields default to an empty name, a length of 20, exact length required and the reference
		/// not needed. No needed flag is read for reference 1.
		/// </summary>
		private SSBillPayee.SSBillPayeeValidation ParseCustomization(JsonValue jsonPayee)
		{
			SSBillPayee.SSBillPayeeValidation validation = new SSBillPayee.SSBillPayeeValidation();
			if (!jsonPayee.ContainsKey("customize"))
				return validation;
			JsonValue custom = jsonPayee["customize"];
			// The cast to object makes this a plain reference check.
			if ((object)custom != null)
			{
				string ref1name = SSJSON.GetStringFromJSONObject(custom, "reference1_name", "");
				string ref2name = SSJSON.GetStringFromJSONObject(custom, "reference2_name", "");
				string ref3name = SSJSON.GetStringFromJSONObject(custom, "reference3_name", "");
				string ref4name = SSJSON.GetStringFromJSONObject(custom, "reference4_name", "");
				int ref1length = SSJSON.GetIntFromJSONObject(custom, "reference1_length", 20);
				int ref2length = SSJSON.GetIntFromJSONObject(custom, "reference2_length", 20);
				int ref3length = SSJSON.GetIntFromJSONObject(custom, "reference3_length", 20);
				int ref4length = SSJSON.GetIntFromJSONObject(custom, "reference4_length", 20);
				bool ref1eqlen = SSJSON.GetIntFromJSONObject(custom, "reference1_length_equal", 1) == 1;
				bool ref2eqlen = SSJSON.GetIntFromJSONObject(custom, "reference2_length_equal", 1) == 1;
				bool ref3eqlen = SSJSON.GetIntFromJSONObject(custom, "reference3_length_equal", 1) == 1;
				bool ref4eqlen = SSJSON.GetIntFromJSONObject(custom, "reference4_length_equal", 1) == 1;
				bool ref2req = SSJSON.GetIntFromJSONObject(custom, "reference2_needed", 0) == 1;
				bool ref3req = SSJSON.GetIntFromJSONObject(custom, "reference3_needed", 0) == 1;
				bool ref4req = SSJSON.GetIntFromJSONObject(custom, "reference4_needed", 0) == 1;

				validation.Reference1Name = ref1name;
				validation.Reference1Length = ref1length;
				validation.Reference1LengthEqual = ref1eqlen;
				validation.Reference2Required = ref2req;
				validation.Reference2Name = ref2name;
				validation.Reference2Length = ref2length;
				validation.Reference2LengthEqual = ref2eqlen;
				validation.Reference3Required = ref3req;
				validation.Reference3Name = ref3name;
				validation.Reference3Length = ref3length;
				validation.Reference3LengthEqual = ref3eqlen;
				validation.Reference4Required = ref4req;
				validation.Reference4Name = ref4name;
				validation.Reference4Length = ref4length;
				validation.Reference4LengthEqual = ref4eqlen;
			}
			return validation;
		}
	
		/// <summary>
		/// Returns "" when no payee has the code, because the null from GetPayeeByCode makes .Name
		/// throw and the catch keeps the empty result.
		/// </summary>
		public string GetNameByPayee(string StrCode)
		{
			string StrResult = "";
			try
			{
				StrResult = GetPayeeByCode(StrCode).Name;
			}
			catch
			{
			}
			return StrResult;
		}

		public string GetImageByPayee(string StrCode)
		{
			string StrResult = "";
			try
			{
				StrResult = GetPayeeByCode(StrCode).Image;
			}
			catch
			{
			}
			return StrResult;
		}

		/// <summary>
		/// Exact, case-sensitive match, unlike the favourite lookup; returns null when nothing
		/// matches.
		/// </summary>
		private SSBillPayee GetPayeeByCode(string StrCode)
		{
			return LstPayee.Find(delegate(SSBillPayee x) { return x.Code == StrCode; });
		}
	}
}
