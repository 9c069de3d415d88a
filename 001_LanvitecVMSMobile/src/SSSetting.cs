/*
 * Centralizes app configuration: platform values read through DependencyService's
 * VMSInterfaceSetting when the class is first used, key names for user settings, and a small file
 * store. Each setting is a text file in MyDocuments named after its key with a .txt suffix.
 * SaveSetting overwrites that file, and ReadSetting returns its first line or a caller default.
 * Bool settings are stored as "1" or "0", and list settings as a pipe-joined string, through those
 * same two methods. Read and write failures are swallowed, so callers see defaults, or null from
 * ReadSettingInByte, rather than exceptions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xamarin.Forms;

namespace Lanvitec.VMS.Mobile
{
    public class SSSetting
    {
        // public Setting
        public static string SETTING_EncryptionKey = "ENCRYPTION_KEY_PLACEHOLDER";
        /// <summary>
        /// Each of these fields calls GetSetting() again, but copies its value only once, during
        /// type initialization. Later changes on the platform side are not picked up by these
        /// fields.
        /// </summary>
        public static string SETTING_DOMAIN = DependencyService.Get<VMSInterfaceSetting>().GetSetting().SETTING_DOMAIN;
        public static string SETTING_WS_HOST = DependencyService.Get<VMSInterfaceSetting>().GetSetting().SETTING_WS_HOST;
        public static string SETTING_DOMAIN_IMAGE = DependencyService.Get<VMSInterfaceSetting>().GetSetting().SETTING_DOMAIN_IMAGE;
        public static string SETTING_POWERED_BY = DependencyService.Get<VMSInterfaceSetting>().GetSetting().SETTING_POWERED_BY;
        public static string SETTING_VERSION = DependencyService.Get<VMSInterfaceSetting>().GetSetting().SETTING_VERSION;

        // Setting Key
        public static string SETTING_LANGUAGE = "SETTING_LANGUAGE";

        /// <summary>
        /// These strings are file names, not values: SETTING_USERID maps to
        /// MyDocuments/LOGON_USERID.txt through GetFileLocation. Two keys with equal strings would
        /// therefore share one file.
        /// </summary>
        public static string SETTING_USERID = "LOGON_USERID";
        public static string SETTING_PASSWORD = "LOGON_PASSWORD";
        public static string SETTING_LOGO = "LOGON_LOGO";
        public static string SETTING_COMPANY = "LOGON_NAME";

        public static string SETTING_SUPPORT_MOBILE = "SUPPORT_MOBILE";
        public static string SETTING_SUPPORT_EMAIL = "SUPPORT_EMAIL";
        public static string SETTING_SUPPORT_FACEBOOK = "SUPPORT_FACEBOOK";

        public static string SETTING_SELECTED_BLUETOOTH_DEVICE = "SELECTED_BLUETOOTH_DEVICE";
        public static string SETTING_SELECTED_BLUETOOTH_DEVICE_ID = "SELECTED_BLUETOOTH_DEVICE_ID";

        public static string SETTING_BANKINFO = "SETTING_BANKINFO";

        public static string SETTING_BILLPAYMENT_TOP = "BILLPAYMENT_TOP";

        public static string SETTING_RECEIPT_PRINT_LOGO = "RECEIPT_PRINT_LOGO";
        public static string SETTING_RECEIPT_PRINT_QRCODE = "RECEIPT_PRINT_QRCODE";
        public static string SETTING_RECEIPT_PRINT_FOOTER = "RECEIPT_PRINT_FOOTER";
        public static string SETTING_SHOW_PERCENTAGE = "SETTING_SHOW_PERCENTAGE";

        public static string SETTING_USE_FINGERPRINT = "SETTING_USE_FINGERPRINT";

        // Color Setting
        public static Color SETTING_COLORING_FONT_COLOR = DependencyService.Get<VMSInterfaceSetting>().GetSetting().SETTING_COLORING_FONT_COLOR;

        // Feature Setting
        public static string SETTING_FEATURE_PAYMENTGATEWAY = DependencyService.Get<VMSInterfaceSetting>().GetSetting().SETTING_FEATURE_PAYMENTGATEWAY;
        /// <summary>
        /// The feature flags are static and writable. Assigning one changes it only in memory,
        /// since none of them is saved through SaveSetting.
        /// </summary>
        public static bool SETTING_FEATURE_INTERNATIONAL = DependencyService.Get<VMSInterfaceSetting>().GetSetting().SETTING_FEATURE_INTERNATIONAL;
        public static bool SETTING_FEATURE_SOFTPIN = DependencyService.Get<VMSInterfaceSetting>().GetSetting().SETTING_FEATURE_SOFTPIN;
        public static bool SETTING_FEATURE_GAMEPIN = DependencyService.Get<VMSInterfaceSetting>().GetSetting().SETTING_FEATURE_GAMEPIN;
        /// <summary>
        /// Unlike its neighbours, this flag is set to false here and is not read from the platform
        /// setting.
        /// </summary>
        public static bool SETTING_FEATURE_JOMPAY = false;
        public static bool SETTING_FEATURE_SHOPPING = DependencyService.Get<VMSInterfaceSetting>().GetSetting().SETTING_FEATURE_SHOPPING;
        public static bool SETTING_FEATURE_VISIT = DependencyService.Get<VMSInterfaceSetting>().GetSetting().SETTING_FEATURE_VISIT;
        public static bool SETTING_FEATURE_INSURANCE = DependencyService.Get<VMSInterfaceSetting>().GetSetting().SETTING_FEATURE_INSURANCE;

        public static bool SETTING_RECEIPT_SHOULD_PRINT_LOGO
        {
            get
            {
                // A missing or unreadable file yields the default "1", so logos print until the
                // user turns them off. Any stored value other than exactly "1", such as "true",
                // reads as false.
                return String.Compare(ReadSetting(SETTING_RECEIPT_PRINT_LOGO, "1"), "1") == 0;
            }
            set
            {
                // The setter only ever writes "1" or "0", which keeps the file matching the
                // getter's exact comparison.
                SaveSetting(SETTING_RECEIPT_PRINT_LOGO, ((value == true) ? "1" : "0"));
            }
        }

        public static bool SETTING_RECEIPT_SHOULD_PRINT_QRCODE
        {
            get
            {
                return String.Compare(ReadSetting(SETTING_RECEIPT_PRINT_QRCODE, "1"), "1") == 0;
            }
            set
            {
                SaveSetting(SETTING_RECEIPT_PRINT_QRCODE, ((value == true) ? "1" : "0"));
            }
        }

        public static bool SETTING_RECEIPT_SHOULD_PRINT_FOOTER
        {
            get
            {
                return String.Compare(ReadSetting(SETTING_RECEIPT_PRINT_FOOTER, "1"), "1") == 0;
            }
            set
            {
                SaveSetting(SETTING_RECEIPT_PRINT_FOOTER, ((value == true) ? "1" : "0"));
            }
        }

        public static bool SETTING_SHOULD_SHOW_PERCENTAGE
        {
            get
            {
                // Here the default is "0", so percentages stay hidden until set to true.
                return String.Compare(ReadSetting(SETTING_SHOW_PERCENTAGE, "0"), "1") == 0;
            }
            set
            {
                SaveSetting(SETTING_SHOW_PERCENTAGE, ((value == true) ? "1" : "0"));
            }
        }

        public static bool SETTING_SHOULD_USE_FINGERPRINT
        {
            get
            {
                return String.Compare(ReadSetting(SETTING_USE_FINGERPRINT, "0"), "1") == 0;
            }
            set
            {
                SaveSetting(SETTING_USE_FINGERPRINT, ((value == true) ? "1" : "0"));
            }
        }

        public static List<string> SETTING_BILLPAYMENT_TOP_LIST
        {
            get
            {
                // Items are stored joined by '|', and empty pieces are dropped: "A||B" reads as
                // [A, B], and a missing file reads as an empty list. An item that itself contains
                // '|' comes back split in two.
                return new List<string>(ReadSetting(SETTING_BILLPAYMENT_TOP,"").Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries));
            }

            set
            {
                // The setter writes the whole list and replaces earlier content. An empty list
                // writes an empty file, which reads back as an empty list.
                SaveSetting(SETTING_BILLPAYMENT_TOP, string.Join("|", value));
            }
        }

        // get device type
        public static DeviceType ThisDevice
        {
            get
            {
                // This is a case-insensitive match against the name of DeviceType.iOS. Every other
                // runtime platform, not only Android, is reported as DeviceType.Android.
                if (String.Compare(Device.RuntimePlatform, DeviceType.iOS.ToString(), true) == 0)
                {
                    return DeviceType.iOS;
                }
                else
                {
                    return DeviceType.Android;
                }
            }
        }

        // public Method

        // get setting directory
        public static string GetFileLocation(string StrFile, string StrExtension = ".txt")
        {
            // An empty name becomes "setting", so GetFileLocation("") gives
            // MyDocuments/setting.txt. A null name throws at .Length; SaveSetting and ReadSetting
            // catch that inside their try blocks.
            if (StrFile.Length <= 0)
                StrFile = "setting";

            StrFile = StrFile + StrExtension;

            return System.IO.Path.Combine(
                    System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments),
                    StrFile);
        }

        // save setting
        public static void SaveSetting(string StrProperty, string StrValue)
        {
            try
            {
                // diretory
                string StrPath = GetFileLocation(StrProperty);

                // A StreamWriter built from a path alone overwrites any existing file, so each
                // save replaces the whole stored value.
                StreamWriter Writer = new StreamWriter(StrPath);

                Writer.Write(StrValue);

                Writer.Flush();
                Writer.Close();
            }
            catch (Exception)
            {
            }
        }

        // save file
        public static void SaveFile(string StrFileName, byte[] ByteWrite)
        {
            try
            {
                // diretory
                string StrPath = GetFileLocation(StrFileName,"");

                // FileMode.Create truncates an existing file. The empty extension passed to
                // GetFileLocation keeps StrFileName as the complete file name.
                FileStream Writer = new FileStream(StrPath, FileMode.Create);

                Writer.Write(ByteWrite, 0, ByteWrite.Length);

                Writer.Flush();
                Writer.Close();
            }
            catch (Exception)
            {
            }
        }

        // read setting
        public static string ReadSetting(string StrProperty, string StrDefault = "")
        {
            try
            {
                // This overload reads only the first line: a multi-line value saved by SaveSetting
                // comes back as its first line here, and whole through the ReadAll overload.
                return ReadSetting(StrProperty, false,StrDefault);
            }
            catch (Exception)
            {
            }

            return StrDefault;
        }

        // read setting
        public static string ReadSetting(string StrProperty, bool ReadAll,string StrDefault = "")
        {
            try
            {
                // diretory
                StreamReader Reader = new StreamReader(GetFileLocation(StrProperty));
                string StrReturn = "";

                if (ReadAll)
                {
                    // ReadToEnd returns "" rather than null on an empty file, so with ReadAll an
                    // empty file yields "" and not StrDefault.
                    StrReturn = Reader.ReadToEnd();
                }
                else
                {
                    // ReadLine returns null on an empty file, and the null check below turns that
                    // into StrDefault.
                    StrReturn = Reader.ReadLine();
                }

                Reader.Close();

                if (StrReturn == null)
                    StrReturn = StrDefault;

                return StrReturn;
            }
            catch (Exception)
            {
            }

            // Reached when the file cannot be opened, e.g. for a key that was never saved.
            return StrDefault;
        }

        // read setting
        public static byte[] ReadSettingInByte(string StrProperty,string StrExtension = ".txt")
        {
            try
            {
                // diretory
                FileStream Reader = new FileStream(GetFileLocation(StrProperty,StrExtension), FileMode.Open);
                // The whole file is read into memory. Unlike ReadSetting, a failure returns null
                // rather than a default, so callers must check for null.
                byte[] Buffer = new byte[Reader.Length];

                Reader.Read(Buffer, 0, (int)Reader.Length);

                Reader.Close();

                return Buffer;
            }
            catch (Exception)
            {
            }

            return null;
        }

        // get logo path
        public static string LogoPath(string LogoCode)
        {
            // The URL is built by plain concatenation: a code of "ABC" gives SETTING_DOMAIN +
            // "/vms/image/dealer/ABC.png". The code is inserted without escaping.
            return SETTING_DOMAIN + "/vms/image/dealer/" + LogoCode + ".png";
        }
    }
}
