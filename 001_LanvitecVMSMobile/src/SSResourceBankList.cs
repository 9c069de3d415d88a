/*
 * Loads the bank list. It takes the shared BankListJSON, asks the resource holder to load it when
 * blank, and falls back to the stored SETTING_BANKINFO setting. It then reads accountname and each
 * banks.bank entry into SSBank records. Any exception is swallowed, leaving the banks added before
 * the failure.
 */
using System.Collections.Generic;
using System.Json;

namespace Lanvitec.VMS.Mobile
{
	public class SSResourceBankList
	{
		private string m_StrRecordJSON = "";
		public List<SSBank> LstRecord = new List<SSBank>();
		public string AccountName = "";

		public SSResourceBankList()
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
			if (SSGlobal.SSResource.BankListJSON.Trim().Length <= 0)
			{
				SSGlobal.SSResource.LoadBankInfo();
			}

			this.m_StrRecordJSON = SSGlobal.SSResource.BankListJSON;

			if (this.m_StrRecordJSON.Trim().Length <= 0)
			{
				m_StrRecordJSON = SSSetting.ReadSetting(SSSetting.SETTING_BANKINFO);
			}
		}

		private void ParseJSON()
		{
			// A whitespace-only string passes this check. It then fails to parse, and the
			// constructor's catch leaves the list empty.
			if (this.m_StrRecordJSON.Length <= 0)
			{
				return;
			}

			JsonValue jBody = JsonValue.Parse(this.m_StrRecordJSON);
			JsonValue jName = SSJSON.GetStringFromJSONObject(jBody, "accountname");

			JsonValue jBanks = jBody["banks"]["bank"];
			// AccountName is assigned only after the banks.bank path resolves, so a missing path
			// leaves it empty.
			AccountName = jName;

			for (int i = 0; i < jBanks.Count; i++)
			{
				JsonValue jbank = jBanks[i];

				string StrCode = SSJSON.GetStringFromJSONObject(jbank, "code");
				string StrName = SSJSON.GetStringFromJSONObject(jbank, "name");
				string StrImage = SSJSON.GetStringFromJSONObject(jbank, "image");
				string StrAccountNumber = SSJSON.GetStringFromJSONObject(jbank, "accountnumber");

				SSBank oBank = new SSBank();
				oBank.Name = StrName;
				oBank.Code = StrCode;
				oBank.Image = StrImage;
				oBank.AccountNumber = StrAccountNumber;

				this.LstRecord.Add(oBank);
			}
		}
	}
}
