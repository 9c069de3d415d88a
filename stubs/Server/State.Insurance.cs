// Part of the backend server stand-in: the insurance state (insurance.asmx). Small tables seeded
// from the "insurance" key of data/seed.json: vehicle makes and models, the vehicles the NCD check
// knows, the rates premiums are priced from, the insurers that quote request orders, and the
// request orders themselves (seeded ones plus those the app creates).
namespace Stubs.Server
{
    public sealed class InsuranceMake
    {
        public string ID { get; set; } = "";
        public string Make { get; set; } = "";
    }

    public sealed class InsuranceModel
    {
        public string ID { get; set; } = "";
        public string MakeID { get; set; } = "";
        public string Model { get; set; } = "";
        public int CC { get; set; }
        /// <summary>Make years the model was built in.</summary>
        public int FromYear { get; set; }
        public int ToYear { get; set; } = 9999;
    }

    /// <summary>A vehicle on the NCD register, looked up by number and owner ID.</summary>
    public sealed class InsuredVehicle
    {
        public string VehicleNumber { get; set; } = "";
        public string OwnerID { get; set; } = "";
        /// <summary>CAR or MOTOR.</summary>
        public string VehicleType { get; set; } = "CAR";
        public string ModelID { get; set; } = "";
        public int MakeYear { get; set; }
        public string ChassisNo { get; set; } = "";
        public string EngineNo { get; set; } = "";
        public decimal NCDPercent { get; set; }
        public decimal MarketValue { get; set; }
        /// <summary>The current policy ends this many days from today; null when it has none.</summary>
        public int? PolicyEndsInDays { get; set; }
    }

    /// <summary>A band of engine sizes up to MaxCC, with its amount.</summary>
    public sealed class CcBand
    {
        public string VehicleType { get; set; } = "CAR";
        public int MaxCC { get; set; }
        public decimal Amount { get; set; }
        /// <summary>Comprehensive only: added per RM 1,000 of sum insured above the first.</summary>
        public decimal PerThousand { get; set; }
    }

    public sealed class ExtraCoverRate
    {
        public string Code { get; set; } = "";
        public string Description { get; set; } = "";
        /// <summary>"SUM" when the dealer enters a sum insured for the cover, else "".</summary>
        public string InputType { get; set; } = "";
        /// <summary>Percent of the cover's sum (SUM covers) or of the vehicle's sum insured.</summary>
        public decimal Percent { get; set; }
        public decimal Premium { get; set; }
    }

    public sealed class InsuranceRates
    {
        /// <summary>Comprehensive basic premium: Amount for the first RM 1,000, then PerThousand.</summary>
        public List<CcBand> Comprehensive { get; set; } = new List<CcBand>();
        public List<CcBand> ThirdParty { get; set; } = new List<CcBand>();
        public List<CcBand> RoadTax { get; set; } = new List<CcBand>();
        public List<ExtraCoverRate> ExtraCovers { get; set; } = new List<ExtraCoverRate>();
        public decimal TaxPercent { get; set; }
        public decimal StampDuty { get; set; }
        public decimal Postage { get; set; }
        /// <summary>Third party: vehicles at least this old pay LoadingPercent more.</summary>
        public int LoadingAge { get; set; }
        public decimal LoadingPercent { get; set; }
        /// <summary>Request orders per page of GetInsuranceAllRequestOrder.</summary>
        public int PageSize { get; set; } = 10;
    }

    /// <summary>An insurer on the panel; its quotation is the tariff premium times Factor.</summary>
    public sealed class Insurer
    {
        public string Name { get; set; } = "";
        public decimal Factor { get; set; } = 1;
    }

    public sealed class InsuranceCoverItem
    {
        public string Code { get; set; } = "";
        public string Description { get; set; } = "";
        public int SumInsured { get; set; }
        public DateTime EffectiveDate { get; set; }
        public DateTime ExpiryDate { get; set; }
    }

    /// <summary>The owner details given when the dealer confirms one insurer's quotation.</summary>
    public sealed class InsuranceConfirmation
    {
        public string QuotationID { get; set; } = "";
        public string OrderCode { get; set; } = "";
        public string Name { get; set; } = "";
        public string Contact { get; set; } = "";
        public bool WithRoadTax { get; set; }
        public string AddressPolicy { get; set; } = "";
        public string AddressRoadtax { get; set; } = "";
    }

    /// <summary>
    /// A request order. Status: N new (waiting for quotations), Q quoted, C confirmed, D completed
    /// (cover note issued), R cancelled. Quotations exist from Q on, one per insurer.
    /// </summary>
    public sealed class InsuranceRequestOrder
    {
        public string ID { get; set; } = "";
        public string UserID { get; set; } = "";
        public string ReferenceCode { get; set; } = "";
        /// <summary>"1st" (comprehensive) or "3rd" (third party).</summary>
        public string OrderType { get; set; } = "1st";
        public string Status { get; set; } = "N";
        public DateTime Time { get; set; }
        public decimal Amount { get; set; }
        public string VehicleNumber { get; set; } = "";
        public string OwnerID { get; set; } = "";
        public string VehicleType { get; set; } = "CAR";
        public string Brand { get; set; } = "";
        public string Model { get; set; } = "";
        public int YearMake { get; set; }
        public int CC { get; set; }
        public string ChassisNumber { get; set; } = "";
        public string EngineNumber { get; set; } = "";
        public decimal NCD { get; set; }
        public decimal SumInsured { get; set; }
        public string PostCode { get; set; } = "";
        public DateTime PolicyEffectiveDate { get; set; }
        public List<InsuranceCoverItem> ExtraCovers { get; set; } = new List<InsuranceCoverItem>();
        public InsuranceConfirmation? Confirmation { get; set; }
        /// <summary>Set once the cover note is issued (status D).</summary>
        public string CoverNoteCode { get; set; } = "";
        public DateTime CoverNoteDate { get; set; }
    }

    /// <summary>A third-party estimate, kept until the dealer confirms it.</summary>
    public sealed class ThirdPartyQuote
    {
        public string QuotationID { get; set; } = "";
        public string UserID { get; set; } = "";
        public InsuranceRequestOrder Order { get; set; } = new InsuranceRequestOrder();
        public bool Confirmed { get; set; }
    }

    public sealed class InsuranceData
    {
        public List<InsuranceMake> Makes { get; set; } = new List<InsuranceMake>();
        public List<InsuranceModel> Models { get; set; } = new List<InsuranceModel>();
        public List<InsuredVehicle> Vehicles { get; set; } = new List<InsuredVehicle>();
        public InsuranceRates Rates { get; set; } = new InsuranceRates();
        public List<Insurer> Insurers { get; set; } = new List<Insurer>();
        public List<InsuranceRequestOrder> Orders { get; set; } = new List<InsuranceRequestOrder>();
        public List<ThirdPartyQuote> ThirdPartyQuotes { get; set; } = new List<ThirdPartyQuote>();
        /// <summary>Last number given to an order, quotation or code.</summary>
        public int Sequence { get; set; } = 1000;
    }

    public sealed partial class ServerState
    {
        public InsuranceData Insurance { get; set; } = new InsuranceData();

        /// <summary>A dealer's request orders as the server holds them, newest first (for tests).</summary>
        public List<InsuranceRequestOrder> InsuranceOrdersOf(string userId)
        {
            lock (Sync)
            {
                return Insurance.Orders.Where(o => string.Equals(o.UserID, userId, StringComparison.OrdinalIgnoreCase))
                    .OrderByDescending(o => o.Time).ToList();
            }
        }
    }
}
