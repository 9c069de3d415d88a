/*
 * Supplies English and Chinese display text for UI labels, keyed by the LanguageText enum. The
 * constructor fills LanguageList with one English and one Chinese SSLanguageText for each
 * AddLanguageText call. Each public property looks up its key against the static SelectedLanguage
 * at the moment it is read. Because SelectedLanguage is static, changing it affects every
 * controller instance on its next read. The list itself is built per instance and never rebuilt. A
 * lookup that finds no matching entry falls back to the enum member's name.
 */
using System;
using System.Collections.Generic;

namespace Lanvitec.VMS.Mobile
{
    /*
        Language
    */
    public enum LanguageText
    {
        // login page
        UserID, Password, Login, Signup, RememberPassword, ForgotPassword, PleaseWait, Successful, Failed, InProgress, Loading,
        // menu page
        FlexiTopupDirectly, LocalAndInternationalTopup, InternationalTopup, SoftpinPinOnly, Softpin, Flexi, GameCenterPinOnly, ShoppingVoucher, Loan, BillPayment, Cart, Shopping,Category,Product , ProcessedTime,
        /// <summary>
        /// Reports through Logout sit in the menu group of the enum, but their texts are added in
        /// their own block in InitLanguage. Enum order and InitLanguage order need not match, since
        /// lookup is by member and not by position.
        /// </summary>
        Reports, SalesReport, Account, Logout,
        // main menu page
        TopupHistory, TopupHistoryFlexi, TopupHistoryInternational, SoftpinHistory, SoftpinDetail, PINNumber, Transactions, BillPaymentDetail, BillPaymentHistory, MainMenu,
        /// <summary>
        /// OrderDate, like every member, shows translated text only if AddLanguageText was called
        /// for it; otherwise its property returns the bare name "OrderDate".
        /// </summary>
        OrderDate,
        AccountInfo, Name, Balance, Notifications, BankIn, Dealers, Rates, ChangePassword, Status, Time, SerialNumber, Submit, Yes, No, Cancel, OK, Next, Back, Email,
        Amount, AmountRM, Denomination, Number, Mobile, Reference, Remark, TopupDetail, ErrorMessage, Bank, Setting, Bluetooth, UpdateProduct, SoftpinPurchase, ExpiryDate,
        History, Announcement, Print, PrintReceipt, QRPayment, QRPaymentStatus, Complete, TakePhoto , PrintSoftpin,
        /// <summary>
        /// Insurance is the last member. A new member also needs an AddLanguageText call, and a
        /// property below, to be reachable through this class.
        /// </summary>
        Insurance,
    };

    /*
        Language Text Class
    */
    public class SSLanguageController
    {
        // select language
        public static LanguageType SelectedLanguage = LanguageType.English; // default

        // all language
        public List<SSLanguageText> LanguageList = new List<SSLanguageText>();

        // constructor
        public SSLanguageController()
        {
            // InitLanguage runs on every construction, so each new controller builds and owns its
            // own list of paired entries instead of sharing one.
            InitLanguage();
        }

        // initialize all controls with appropiate english, chinese
        private void InitLanguage()
        {
            // LOGIN PAGE
            AddLanguageText(LanguageText.UserID, "User ID", "账号");
            AddLanguageText(LanguageText.Password, "Password", "密码");
            AddLanguageText(LanguageText.Login, "Login", "登陆");
            AddLanguageText(LanguageText.Signup, "Signup", "注册");
            AddLanguageText(LanguageText.RememberPassword, "Remember Password", "记得密码");
            AddLanguageText(LanguageText.ForgotPassword, "Forgot Password", "忘记密码");
            // PROGRESS DIALOG
            AddLanguageText(LanguageText.PleaseWait, "Please wait", "请稍等");
            AddLanguageText(LanguageText.Successful, "Successful", "成功");
            AddLanguageText(LanguageText.Failed, "Failed", "失败");
            AddLanguageText(LanguageText.InProgress, "In Progress", "进行中");
            AddLanguageText(LanguageText.Loading, "Loading", "加载中");
            // USER MENU 
            AddLanguageText(LanguageText.FlexiTopupDirectly, "Flexi (Topup Directly)", "国内充值 (直接)");
            AddLanguageText(LanguageText.LocalAndInternationalTopup, "Local & International Topup", "国内 & 国际 (充值)");
            AddLanguageText(LanguageText.InternationalTopup, "International Topup", "国际充值 (直接)");
            AddLanguageText(LanguageText.SoftpinPinOnly, "Softpin (Pin Only)", "充值 (代码)");
            AddLanguageText(LanguageText.Softpin, "Softpin", "充值代码");
            AddLanguageText(LanguageText.Flexi, "Flexi", "直接充值");
            // GameCenterPinOnly maps to the English "Game Center", without the suffix its member
            // name carries; what is shown comes from this argument, not from the name.
            AddLanguageText(LanguageText.GameCenterPinOnly, "Game Center", "游戏充值 (代码)");
            AddLanguageText(LanguageText.ShoppingVoucher, "Shopping Voucher", "购物优惠卷");
            AddLanguageText(LanguageText.Loan, "Loan", "贷款");

            AddLanguageText(LanguageText.Reports, "Reports", "报告");
            AddLanguageText(LanguageText.SalesReport, "Sales Report", "销售报告");
            AddLanguageText(LanguageText.Account, "Account", "账号");
            AddLanguageText(LanguageText.Logout, "Logout", "退出");

            AddLanguageText(LanguageText.Cart, "Cart", "购物车");
            AddLanguageText(LanguageText.Shopping, "Shopping", "购物");
            AddLanguageText(LanguageText.Category, "Category", "类别");
            AddLanguageText(LanguageText.Product, "Product", "产品");

            AddLanguageText(LanguageText.TopupHistory, "Topup History", "充值记录");
            AddLanguageText(LanguageText.TopupHistoryFlexi, "Topup History (Local)", "充值记录 (国内)");
            AddLanguageText(LanguageText.TopupHistoryInternational, "Topup History (International)", "充值记录 (国际)");
            AddLanguageText(LanguageText.SoftpinHistory, "Softpin History", "充值代码记录");
            AddLanguageText(LanguageText.SoftpinDetail, "Softpin Detail", "充值代码详情");
            AddLanguageText(LanguageText.PINNumber, "PIN Number", "充值代码");
            AddLanguageText(LanguageText.Transactions, "Transactions", "交易记录");

            AddLanguageText(LanguageText.BillPayment, "Bill Payment", "还单");
            AddLanguageText(LanguageText.BillPaymentHistory, "Bill Payment History", "还单记录");
            AddLanguageText(LanguageText.BillPaymentDetail, "Bill Payment Detail", "还单详情");
            AddLanguageText(LanguageText.ProcessedTime, "Processed Time", "处理时间");

            AddLanguageText(LanguageText.MainMenu, "Main Menu", "主要菜单");
            AddLanguageText(LanguageText.OrderDate, "Order Date", "订购日期");
            AddLanguageText(LanguageText.AccountInfo, "Account Info", "账号资料");
            AddLanguageText(LanguageText.Name, "Name", "名字");
            AddLanguageText(LanguageText.Balance, "Balance", "账户余额");
            AddLanguageText(LanguageText.Notifications, "Notifications", "通知");
            AddLanguageText(LanguageText.BankIn, "Bank In", "银行进钱");
            AddLanguageText(LanguageText.Dealers, "Dealers", "下线");
            AddLanguageText(LanguageText.Rates, "Rates", "利率");
            AddLanguageText(LanguageText.ChangePassword, "Change Password", "更换密码");
            AddLanguageText(LanguageText.Status, "Status", "状态");
            AddLanguageText(LanguageText.Time, "Time", "时间");
            AddLanguageText(LanguageText.SerialNumber, "Serial Number", "序列号");
            AddLanguageText(LanguageText.Email, "Email", "郵件地址");
            AddLanguageText(LanguageText.Yes, "Yes", "是");
            AddLanguageText(LanguageText.No, "No", "不是");
            AddLanguageText(LanguageText.Submit, "Submit", "提交");
            AddLanguageText(LanguageText.Cancel, "Cancel", "取消");
            AddLanguageText(LanguageText.OK, "OK", "好");
            AddLanguageText(LanguageText.Next, "Next", "继续");
            AddLanguageText(LanguageText.Back, "Back", "返回");

            AddLanguageText(LanguageText.Amount, "Amount", "金额");
            // AmountRM carries its own literal texts and is not built from Amount, so editing one
            // leaves the other unchanged.
            AddLanguageText(LanguageText.AmountRM, "Amount (RM)", "金额 (RM)");
            AddLanguageText(LanguageText.Denomination, "Denomination", "面值");
            AddLanguageText(LanguageText.Number, "Number", "号码");
            AddLanguageText(LanguageText.Mobile, "Mobile", "电话号码");
            AddLanguageText(LanguageText.Reference, "Reference", "参考/凭据");
            AddLanguageText(LanguageText.Remark, "Remark", "备注");
            AddLanguageText(LanguageText.TopupDetail, "Topup Detail", "充值详细");
            AddLanguageText(LanguageText.ErrorMessage, "Error Message", "错误信息");
            AddLanguageText(LanguageText.Bank, "Bank", "银行");

            AddLanguageText(LanguageText.Setting, "Setting", "设置");
            AddLanguageText(LanguageText.Bluetooth, "Bluetooth", "蓝牙");
            AddLanguageText(LanguageText.UpdateProduct, "Update Product", "更新产品");
            
            AddLanguageText(LanguageText.SoftpinPurchase, "Softpin Purchase", "购买代码");
            AddLanguageText(LanguageText.ExpiryDate, "Expiry Date", "截止日期");
            AddLanguageText(LanguageText.History, "History", "历史");
            AddLanguageText(LanguageText.Announcement, "Announcement", "通告");
            AddLanguageText(LanguageText.Print, "Print", "打印");
            AddLanguageText(LanguageText.PrintReceipt, "Print Receipt", "打印收据");
            // PrintSoftpin and PrintReceipt are separate keys with separate entries. Each property
            // reads only its own pair, so editing one text here never alters the other.
            AddLanguageText(LanguageText.PrintSoftpin, "Print Softpin", "打印收据");
            
            AddLanguageText(LanguageText.QRPayment, "QR Payment", "二维码支付");
            AddLanguageText(LanguageText.QRPaymentStatus, "QR Payment Status", "二维码支付");

            AddLanguageText(LanguageText.Complete, "Complete", "完成");
            AddLanguageText(LanguageText.TakePhoto, "Take Photo", "拍像");
            // With two entries added per call, the list length is twice the number of
            // AddLanguageText calls made above.
            AddLanguageText(LanguageText.Insurance, "Insurance", "保险");
        }

        // add language text
        void AddLanguageText(LanguageText langText, string StrEnglish, string StrChinese)
        {
            // English is added before Chinese for the same key, and nothing checks for an existing
            // entry. A repeated call for a key appends a second pair that Find never reaches,
            // because Find stops at the first match.
            LanguageList.Add(new SSLanguageText { Language = LanguageType.English, Property = langText, Text = StrEnglish });
            LanguageList.Add(new SSLanguageText { Language = LanguageType.Chinese, Property = langText, Text = StrChinese });
        }

        // get language text based on current app language
        private string GetTextByProperty(LanguageText LangText)
        {
            try
            {
                // Find scans LanguageList in insertion order and returns null when no entry has
                // both this key and SelectedLanguage. Reading .Text on null then throws
                // NullReferenceException, which the empty catch swallows.
                return LanguageList.Find(s => s.Property == LangText && s.Language == SelectedLanguage).Text;
            }
            catch
            {
            }

            // Fallback for that case: LanguageText.Loan with no matching entry yields "Loan". This
            // also covers any SelectedLanguage value other than English or Chinese, since
            // AddLanguageText adds entries only for those two.
            return LangText.ToString();
        }

        // all methods to call
        public string UserID => GetTextByProperty(LanguageText.UserID);
        /// <summary>
        /// Each property calls GetTextByProperty on every read, doing a linear search of the list.
        /// Nothing is cached, so a change to SelectedLanguage shows up on the very next read.
        /// </summary>
        public string Password => GetTextByProperty(LanguageText.Password);
        /// <summary>
        /// For Login the English text equals the member name, so in English a missing entry looks
        /// the same as a found one; reading under Chinese shows whether the entry exists.
        /// </summary>
        public string Login => GetTextByProperty(LanguageText.Login);
        public string Signup => GetTextByProperty(LanguageText.Signup);
        public string RememberPassword => GetTextByProperty(LanguageText.RememberPassword);
        public string ForgotPassword => GetTextByProperty(LanguageText.ForgotPassword);

        public string PleaseWait => GetTextByProperty(LanguageText.PleaseWait);
        public string Successful => GetTextByProperty(LanguageText.Successful);
        public string Failed => GetTextByProperty(LanguageText.Failed);
        public string InProgress => GetTextByProperty(LanguageText.InProgress);
        public string Loading => GetTextByProperty(LanguageText.Loading);
        public string FlexiTopupDirectly => GetTextByProperty(LanguageText.FlexiTopupDirectly);
        public string LocalAndInternationalTopup => GetTextByProperty(LanguageText.LocalAndInternationalTopup);
        public string InternationalTopup => GetTextByProperty(LanguageText.InternationalTopup);
        public string SoftpinPinOnly => GetTextByProperty(LanguageText.SoftpinPinOnly);
        public string Softpin => GetTextByProperty(LanguageText.Softpin);
        public string Flexi => GetTextByProperty(LanguageText.Flexi);
        public string GameCenterPinOnly => GetTextByProperty(LanguageText.GameCenterPinOnly);
        public string ShoppingVoucher => GetTextByProperty(LanguageText.ShoppingVoucher);
        public string Loan => GetTextByProperty(LanguageText.Loan);
        public string BillPayment => GetTextByProperty(LanguageText.BillPayment);
        /// <summary>
        /// ProcessedTime's entry is added among the bill payment texts in InitLanguage, though its
        /// property sits here; placement in either list does not affect lookup.
        /// </summary>
        public string ProcessedTime => GetTextByProperty(LanguageText.ProcessedTime);
        public string Cart => GetTextByProperty(LanguageText.Cart);
        public string Shopping => GetTextByProperty(LanguageText.Shopping);
        public string Category => GetTextByProperty(LanguageText.Category);
        public string Product => GetTextByProperty(LanguageText.Product);
        
        public string Reports => GetTextByProperty(LanguageText.Reports);
        public string SalesReport => GetTextByProperty(LanguageText.SalesReport);
        public string Account => GetTextByProperty(LanguageText.Account);
        public string Logout => GetTextByProperty(LanguageText.Logout);

        public string TopupHistory => GetTextByProperty(LanguageText.TopupHistory);
        public string TopupHistoryFlexi => GetTextByProperty(LanguageText.TopupHistoryFlexi);
        public string TopupHistoryInternational => GetTextByProperty(LanguageText.TopupHistoryInternational);
        public string SoftpinHistory => GetTextByProperty(LanguageText.SoftpinHistory);
        public string SoftpinDetail => GetTextByProperty(LanguageText.SoftpinDetail);
        public string PINNumber => GetTextByProperty(LanguageText.PINNumber);
        public string BillPaymentDetail => GetTextByProperty(LanguageText.BillPaymentDetail);
        public string BillPaymentHistory => GetTextByProperty(LanguageText.BillPaymentHistory);
        public string Transactions => GetTextByProperty(LanguageText.Transactions);
        public string MainMenu => GetTextByProperty(LanguageText.MainMenu);
        public string OrderDate => GetTextByProperty(LanguageText.OrderDate);
        

        public string AccountInfo => GetTextByProperty(LanguageText.AccountInfo);
        /// <summary>
        /// Name returns the label text, "Name" in English, for the selected language. It is looked
        /// up like every other key and does not hold a user's or device's name.
        /// </summary>
        public string Name => GetTextByProperty(LanguageText.Name);
        public string Balance => GetTextByProperty(LanguageText.Balance);
        public string Notifications => GetTextByProperty(LanguageText.Notifications);
        public string BankIn => GetTextByProperty(LanguageText.BankIn);
        public string Dealers => GetTextByProperty(LanguageText.Dealers);
        public string Rates => GetTextByProperty(LanguageText.Rates);
        public string ChangePassword => GetTextByProperty(LanguageText.ChangePassword);
        public string Status => GetTextByProperty(LanguageText.Status);
        public string Time => GetTextByProperty(LanguageText.Time);
        public string SerialNumber => GetTextByProperty(LanguageText.SerialNumber);
        public string Submit => GetTextByProperty(LanguageText.Submit);
        public string Yes => GetTextByProperty(LanguageText.Yes);
        public string No => GetTextByProperty(LanguageText.No);
        public string Cancel => GetTextByProperty(LanguageText.Cancel);
        /// <summary>
        /// OK resolves LanguageText.OK. If its entries were gone, the fallback "OK" equals the
        /// English text, so the gap would only be visible under Chinese.
        /// </summary>
        public string OK => GetTextByProperty(LanguageText.OK);
        public string Next => GetTextByProperty(LanguageText.Next);
        public string Back => GetTextByProperty(LanguageText.Back);
        public string Email => GetTextByProperty(LanguageText.Email);
        public string Amount => GetTextByProperty(LanguageText.Amount);
        /// <summary>
        /// AmountRM returns "Amount (RM)" in English. A missing entry would instead show
        /// "AmountRM", with no space or brackets.
        /// </summary>
        public string AmountRM => GetTextByProperty(LanguageText.AmountRM);
        public string Denomination => GetTextByProperty(LanguageText.Denomination);
        public string Number => GetTextByProperty(LanguageText.Number);
        public string Mobile => GetTextByProperty(LanguageText.Mobile);
        public string Reference => GetTextByProperty(LanguageText.Reference);
        public string Remark => GetTextByProperty(LanguageText.Remark);
        public string ErrorMessage => GetTextByProperty(LanguageText.ErrorMessage);
        public string TopupDetail => GetTextByProperty(LanguageText.TopupDetail);
        public string Bank => GetTextByProperty(LanguageText.Bank);
        public string Setting => GetTextByProperty(LanguageText.Setting);
        public string SoftpinPurchase => GetTextByProperty(LanguageText.SoftpinPurchase);
        public string ExpiryDate => GetTextByProperty(LanguageText.ExpiryDate);
        public string History => GetTextByProperty(LanguageText.History);
        public string Announcement => GetTextByProperty(LanguageText.Announcement);
        public string Bluetooth => GetTextByProperty(LanguageText.Bluetooth);
        public string UpdateProduct => GetTextByProperty(LanguageText.UpdateProduct);
        public string Print => GetTextByProperty(LanguageText.Print);
        public string PrintReceipt => GetTextByProperty(LanguageText.PrintReceipt);
        public string PrintSoftpin => GetTextByProperty(LanguageText.PrintSoftpin);
        public string QRPayment => GetTextByProperty(LanguageText.QRPayment);
        public string QRPaymentStatus => GetTextByProperty(LanguageText.QRPaymentStatus);
        public string Complete => GetTextByProperty(LanguageText.Complete);
        public string TakePhoto => GetTextByProperty(LanguageText.TakePhoto);
        /// <summary>
        /// Insurance is the last property. GetTextByProperty is private and the class has no
        /// general lookup by key, so each new LanguageText member needs its own property here.
        /// </summary>
        public string Insurance => GetTextByProperty(LanguageText.Insurance);
    }
}
