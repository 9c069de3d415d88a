/*
 * Visit records with a time, visitor details and temperature, plus a headed list of them that
 * exposes itself as Records and its count as TotalVisits.
 */
using System;
using System.Collections.Generic;

namespace Lanvitec.VMS.Mobile
{
    public class SSObjectVisitRecord
    {
        /// <summary>
        /// Groups records by calendar day in yyyy-MM-dd form.
        /// </summary>
        public string Heading { get { return Time.ToString("yyyy-MM-dd"); } }
        public DateTime Time { get; set; } = DateTime.MinValue;
        public string TimeOnly { get { try { DateTime dt = this.Time; return dt.ToString("HH:mm:ss"); } catch (Exception e) { } return "123"; } }
        public string Name { get; set; }
        public string Contact { get; set; }
        public string IC { get; set; }
        public string Temperature { get; set; }
        /// <summary>
        /// Appends a degree sign to the stored text, even when Temperature is null or empty.
        /// </summary>
        public string TemperatureWithCelsius { get { return Temperature + "º"; } }
    }

    public class VisitRecordList : List<SSObjectVisitRecord>
    {
        public string Heading { get; set; }
        public int TotalVisits { get { return Records.Count; } }
        public List<SSObjectVisitRecord> Records { get { return this; } }
    }
}
