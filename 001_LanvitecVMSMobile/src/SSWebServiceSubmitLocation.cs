/*
 * Sends a latitude and longitude, both as strings, to the server's "UpdateLocation" function
 * through the base class's Init, and reads nothing back from the reply.
 */
using System.Json;
using System.Collections.Specialized;

namespace Lanvitec.VMS.Mobile
{
    public class SSWebServiceSubmitLocation : SSWebServiceModuleDealer
    {
        protected override string Function
        {
            get
            {
                return "UpdateLocation";
            }
        }

        public SSWebServiceSubmitLocation(string StrLat, string StrLong)
        {
            NameValueCollection Data = new NameValueCollection();

            // The constructor takes latitude first but adds longitude first; each value is
            // identified by its key, not its position.
            Data.Add("Longitude", StrLong);
            Data.Add("Latitude", StrLat);
            Init(Data);
        }
        protected override void Web_OnCompleted(SSXMLParser xml)
        {

        }
    }
}
