/*
 * Base receipt writer: every helper appends bytes to one MemoryStream, text as ASCII and
 * formatting as ESC command sequences, and GetBytes returns the accumulated buffer. Subclasses
 * call the helpers in print order from PrintContent. The four font flags are shared state, so each
 * font command resends the whole combined mode rather than a single attribute. Print passes the
 * receipt itself to a platform service found through DependencyService, and DocumentPrinted lets a
 * caller raise OnPrintingCompleted afterwards.
 */
using System.IO;
using Xamarin.Forms;
using Xamarin.Essentials;
using System.Text;

namespace Lanvitec.VMS.Mobile
{
    public abstract class VMSReceiptBase : VMSInterfacePrinterDelegate
    {
        public delegate void DelegatePrintingCompleted();
        
        /// <summary>
        /// Current font flags; changing one keeps the others in the next font byte.
        /// </summary>
        bool IsBold = false;
        bool IsDoubleHeight = false;
        bool IsDoubleWidth = false;
        bool IsUnderLine = false;
        /// <summary>
        /// Never reset, so rendering the same instance twice appends a second copy.
        /// </summary>
        MemoryStream m_IOWrite = new MemoryStream();

        public string DeviceName { get; set; }

        public enum Alignment
        {
            Near = 0x00,
            Center = 0x01,
            Far = 0x02
        }

        public VMSReceiptBase()
        {
        }
	
		/// <summary>
		/// Base rendering is content only; VMSReceipt adds the printer check, header and footer.
		/// </summary>
		public virtual void Render()
		{
			PrintContent();
		}

		#region Protected

		protected void WriteHorizontalLine()
        {
            CommandAlignment(Alignment.Center);
            WriteLine("-------------------------");
        }

        protected void WriteLine(string StrMessage)
        {
            WriteText(StrMessage);
            NewLine();
        }

        protected void WriteText(string StrMessage)
        {
            // ASCII encoding turns characters outside ASCII into '?'.
            byte[] bytes = System.Text.Encoding.ASCII.GetBytes(StrMessage);
            WriteByte(bytes, bytes.Length);
        }

        protected void WriteString(string StrMessage)
        {
            byte[] bytes = System.Text.Encoding.ASCII.GetBytes(StrMessage);
            WriteByte(bytes, bytes.Length);
        }

        protected void WriteByte(byte ByteWrite)
        {
            WriteByte(new byte[] { ByteWrite }, 1);
        }

		/// <summary>
		/// Writes the first IntCount bytes; callers here pass the whole array length.
		/// </summary>
		protected void WriteByte(byte[] ByteWrite, int IntCount)
		{
			m_IOWrite.Write(ByteWrite, 0, IntCount);
		}

        protected void CommandESC()
        {
            WriteByte(0x1b);
        }
		
		/// <summary>
		/// Ends a line with a carriage return and a line feed.
		/// </summary>
		protected void NewLine()
        {
            WriteByte(0x0D);
            WriteByte(0x0A);
        }

        /// <summary>
        /// The enum value is the parameter byte after the alignment command, so Near, Center and
        /// Far send 0, 1 and 2.
        /// </summary>
        protected void CommandAlignment(Alignment HorizontalAlignment)
        {
            CommandESC();
            WriteByte(0x61);
            WriteByte((byte)HorizontalAlignment);
        }

        /// <summary>
        /// Clears all four flags and sends a single font byte of 0.
        /// </summary>
        protected void CommandFontTypeReset()
        {
            IsBold = false;
            IsUnderLine = false;
            IsDoubleHeight = false;
            IsDoubleWidth = false;
            CommandFontType();
        }

        protected void CommandBold(bool Bold)
        {
            IsBold = Bold;
            CommandFontType();
        }

        protected void CommandDoubleHeight(bool DoubleHeight)
        {
            IsDoubleHeight = DoubleHeight;
            CommandFontType();
        }

        protected void CommandDoubleWidth(bool DoubleWidth)
        {
            IsDoubleWidth = DoubleWidth;
            CommandFontType();
        }

        protected void CommandUnderline(bool Underline)
        {
            IsUnderLine = Underline;
            CommandFontType();
        }

        protected void CommandFontType()
        {
            CommandESC();
            WriteByte(0x21);
            WriteByte(GetFontTypeByte());
        }

        /// <summary>
        /// Adds one bit per flag: bold with double height gives 8 + 16 = 24, and all four give 184.
        /// </summary>
        private byte GetFontTypeByte()
        {
            byte ByteResult = 0;
            if (IsBold) ByteResult += 8;
            if (IsDoubleHeight) ByteResult += 16;
            if (IsDoubleWidth) ByteResult += 32;
            if (IsUnderLine) ByteResult += 128;
            return ByteResult;
        }

		#endregion

		#region Public

		public abstract void PrintContent();

		public event DelegatePrintingCompleted OnPrintingCompleted;

        /// <summary>
        /// A copy of everything written so far; call it after Render.
        /// </summary>
        public byte[] GetBytes()
        {
            return m_IOWrite.ToArray();
        }

        /// <summary>
        /// The platform implementation receives the whole receipt object, not just its bytes.
        /// </summary>
        public void Print()
        {
            DependencyService.Get<VMSInterfacePrintReceipt>().PrintReceipt(this);
        }

		/// <summary>
		/// Does nothing when no handler is attached.
		/// </summary>
		public void DocumentPrinted()
		{
			if (OnPrintingCompleted == null)
				return;
			OnPrintingCompleted();
		}

		#endregion
    }
}
