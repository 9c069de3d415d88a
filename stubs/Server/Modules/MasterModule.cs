// Part of the backend server stand-in: /function/master/master.asmx, master data without a session.
using System.Text.Json.Nodes;

namespace Stubs.Server.Modules
{
    public sealed class MasterModule : ServiceModule
    {
        public MasterModule(ServerState state) : base(state)
        {
            Functions["GetAnnouncement"] = GetAnnouncement;
            Functions["GetStateDistrict"] = GetStateDistrict;
        }

        public override string Path
        {
            get { return "/function/master/master.asmx"; }
        }

        /// <summary>
        /// Data.Announcements: the published ones (Time not in the future), newest first. The app
        /// keeps only the first one's Time and Message.
        /// </summary>
        private Reply GetAnnouncement(FormData form)
        {
            JsonArray list = new JsonArray();
            foreach (Announcement announcement in State.Announcements.Where(a => a.Time <= State.Now).OrderByDescending(a => a.Time))
            {
                list.Add(new JsonObject
                {
                    ["Time"] = Time(announcement.Time),
                    ["Message"] = announcement.Message,
                });
            }
            return Reply.Ok(new JsonObject { ["Announcements"] = list });
        }

        /// <summary>
        /// Data.States: [{ID, Name, Districts: [{ID, District}]}].
        /// </summary>
        private Reply GetStateDistrict(FormData form)
        {
            JsonArray states = new JsonArray();
            foreach (StateInfo state in State.States)
            {
                JsonArray districts = new JsonArray();
                foreach (District district in state.Districts)
                {
                    districts.Add(new JsonObject
                    {
                        ["ID"] = district.ID,
                        ["District"] = district.Name,
                    });
                }
                states.Add(new JsonObject
                {
                    ["ID"] = state.ID,
                    ["Name"] = state.Name,
                    ["Districts"] = districts,
                });
            }
            return Reply.Ok(new JsonObject { ["States"] = states });
        }
    }
}
