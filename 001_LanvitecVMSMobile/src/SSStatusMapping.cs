/*
 * Turns a status code into display text case-insensitively, reading insurance codes differently
 * from the shared VMS and bill-payment table.
 */
using System;

namespace Lanvitec.VMS.Mobile {
    public class SSStatusMapping {
        public enum MappingType {
            Insurance,
            VMS,
            BillPayment
        }
        /// <summary>
        /// For Insurance, C, Q, D and R are checked first; other codes, and every code for VMS and
        /// BillPayment, fall to the shared table. So C reads Confirmed for insurance but Completed
        /// elsewhere, insurance N reads New, and null or unmatched codes give Unknown.
        /// </summary>
        public static string GetDescriptionByStatus(string Status, MappingType mapping) {
            if (mapping == MappingType.Insurance) {
                if (string.Compare(Status, "C", true) == 0) return "Confirmed";
                if (string.Compare(Status, "Q", true) == 0) return "Quoted";
                if (string.Compare(Status, "D", true) == 0) return "Completed";
                if (string.Compare(Status, "R", true) == 0) return "Cancelled";
            }
            if (string.Compare(Status, "C", true) == 0) return "Completed";
            if (string.Compare(Status, "A", true) == 0) return "Approved";
            if (string.Compare(Status, "N", true) == 0) return "New";
            if (string.Compare(Status, "S", true) == 0) return "Successful";
            if (string.Compare(Status, "F", true) == 0) return "Failed";
            if (string.Compare(Status, "D", true) == 0) return "In Progress";
            if (string.Compare(Status, "P", true) == 0) return "In Progress";
            if (string.Compare(Status, "PA", true) == 0) return "Pending Approval";
            if (string.Compare(Status, "W", true) == 0) return "In Progress";
            if (string.Compare(Status, "R", true) == 0) return "Rejected";
            if (string.Compare(Status, "H", true) == 0) return "On Hold";
            return "Unknown";
        }
    }
}
