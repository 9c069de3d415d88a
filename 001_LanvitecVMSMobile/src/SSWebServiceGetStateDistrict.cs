/*
 * Loads the states, each with its districts, into the observable States collection. The
 * constructor sends no parameters. On success the handler reads "States", adds each state, then
 * fills that state's Districts from its nested "Districts" array.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace Lanvitec.VMS.Mobile
{
    public class SSWebServiceGetStateDistrict : SSWebServiceModuleMaster
    {
        protected override string Function { get { return "GetStateDistrict"; } }
        public ObservableCollection<SSState> States = new ObservableCollection<SSState>();

        public SSWebServiceGetStateDistrict()
        {
            NameValueCollection Params = new NameValueCollection();
            Init(Params);
        }

        protected override void Web_OnCompleted(SSXMLParser xml)
        {
            if (!Successful) return;
            var jarr = SSJSON.GetJsonValueFromJSONObject(xml.JSONResult, "States");
            // Any exception stops parsing silently; states and districts already added remain, and
            // the rest are dropped.
            try
            {
                // A missing "States" value leaves States empty.
                if (jarr != null)
                {
                    for (int n = 0; n < jarr.Count; n++)
                    {
                        var Name = SSJSON.GetStringFromJSONObject(jarr[n], "Name");
                        var GUID = SSJSON.GetStringFromJSONObject(jarr[n], "ID");
                        SSState ObjState = new SSState { GUID = GUID, Name = Name };
                        // The state is added before its districts are read, so it stays in States
                        // even if reading its districts throws.
                        States.Add(ObjState);

                        var Districts = SSJSON.GetJsonValueFromJSONObject(jarr[n], "Districts");

                        for (int n0 = 0; n0 < Districts.Count; n0++)
                        {
                            var DistrictName = SSJSON.GetStringFromJSONObject(Districts[n0], "District");
                            var DistrictGUID = SSJSON.GetStringFromJSONObject(Districts[n0], "ID");

                            SSStateDistrict ObjDistrict = new SSStateDistrict { GUID = DistrictGUID, Name = DistrictName };
                            ObjState.Districts.Add(ObjDistrict);
                        }

                    }
                }

            }
            catch (Exception) { }
        }
    }
}
