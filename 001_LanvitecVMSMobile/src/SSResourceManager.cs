using System.IO;
using System.Reflection;
using Xamarin.Forms;

namespace Lanvitec.VMS.Mobile
{
	public class SSResourceManager
	{
		public SSResourceManager()
		{
		}

		/// <summary>
		/// Names are relative to the Resources folder of this assembly, for example "x.json"
		/// becomes "Lanvitec.VMS.Mobile.Resources.x.json".
		/// </summary>
		public string ReadResource(string ResourceName)
		{
			Assembly assembly = Assembly.GetExecutingAssembly();
			ResourceName = "Lanvitec.VMS.Mobile.Resources." + ResourceName;

			using (Stream stream = assembly.GetManifestResourceStream(ResourceName))
			{
				using (StreamReader reader = new StreamReader(stream))
				{
					return reader.ReadToEnd();
				}
			}
		}

		/// <summary>
		/// Uses the same name prefix as ReadResource; ImageSource.FromResource is given a null
		/// assembly.
		/// </summary>
		public ImageSource ReadImageResource(string ResourceName)
		{
			ResourceName = "Lanvitec.VMS.Mobile.Resources." + ResourceName;
			return ImageSource.FromResource(ResourceName, (System.Reflection.Assembly)null);
		}
	}
}
