/*
 * Builds small lookups for the inventory pages: a fixed list of template status codes with their
 * display names, and reads from the documenttemplatesetting and staffs tables. Each call runs its
 * own query through the CDBUtil and open MySqlConnection the caller passes in, then maps the rows
 * into data objects, and nothing is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MySql.Data.MySqlClient;
using POSMySQL.POSControl;
using POSInventoryPOROModule;

namespace ClsWebInventory
{
    /// <summary>The setting's usepricecolumn: enable (1) is the priced layout, disable (0) has no prices.</summary>
    public enum enumTemplateUsePriceColumn
    {
        disable = 0,
        enable = 1
    }

    /// <summary>
    /// Number formats shared by the page. CurrencyFormat and MaterialQtyFormat show two decimals
    /// with group separators, so 1234.56 shows as 1,234.56, while QtyFormat shows whole numbers, so
    /// 1234 shows as 1,234.
    /// </summary>
    public class FormatObject
    {
        public string CurrencyFormat = "#,##0.00";
        public string QtyFormat = "#,##0";
        public string MaterialQtyFormat = "#,##0.00";
    }

    public class Documents
    {
        /// <summary>The names of the template statuses in the staff's language (2 is Thai).</summary>
        public static List<ListItem_Data> Status(int langID)
        {
            // names and values are matched by position, so a new status needs an entry at the same
            // index in both languages and in values. Any langID other than 2 gets the English
            // names.
            string[] names = langID == 2
                ? new string[] { "บันทึก", "อนุมัติ", "สร้างเอกสารแล้ว", "เปลี่ยนสถานะแล้ว", "ยกเลิก" }
                : new string[] { "Saved", "Approved", "Document Created", "Status Changed", "Cancelled" };
            int[] values = { 1, 2, 3, 4, 99 };
            List<ListItem_Data> objList = new List<ListItem_Data>();
            for (int i = 0; i <= values.Length - 1; i++)
            {
                objList.Add(new ListItem_Data { Value = values[i], Text = names[i] });
            }
            return objList;
        }

        /// <summary>
        /// Reads usepricecolumn from the first setting row for the document type, to be compared
        /// with enumTemplateUsePriceColumn. A document type with no setting row returns 0, which is
        /// the disable value.
        /// </summary>
        public static int IsDocumentTemplateUsePriceColumn(CDBUtil objDB, MySqlConnection objCnn, int langID, int documentTypeID)
        {
            DataTable dtbl = objDB.List("SELECT usepricecolumn FROM documenttemplatesetting WHERE documenttypeid=" + documentTypeID + " LIMIT 1", objCnn);
            return dtbl.Rows.Count > 0 ? Convert.ToInt32(dtbl.Rows[0]["usepricecolumn"]) : 0;
        }

        public static List<DocumentTemplateSetting_Data> GetDocumentTemplateSetting(CDBUtil objDB, MySqlConnection objCnn, int langID)
        {
            List<DocumentTemplateSetting_Data> objList = new List<DocumentTemplateSetting_Data>();
            // Rows come back in documenttypeid order, and callers keep that order when they fill a
            // list.
            DataTable dtbl = objDB.List("SELECT documenttypeid, documenttypename FROM documenttemplatesetting WHERE langid=" + langID + " ORDER BY documenttypeid", objCnn);
            foreach (DataRow dr in dtbl.Rows)
            {
                objList.Add(new DocumentTemplateSetting_Data { DocumentTypeID = Convert.ToInt32(dr["documenttypeid"]), DocumentTypeName = Convert.ToString(dr["documenttypename"]) });
            }
            return objList;
        }
    }

    public class Staffs
    {
        /// <summary>
        /// Fills the caller's objStaffData only when the staff row exists; otherwise the object is
        /// left as passed and resultText carries the message. Of the selected columns, only the
        /// first and last names are copied.
        /// </summary>
        public static bool StaffInfo(CDBUtil objDB, MySqlConnection objCnn, int staffID, ref Staff_Data objStaffData, ref string resultText)
        {
            DataTable dtbl = objDB.List("SELECT * FROM staffs WHERE staffid=" + staffID, objCnn);
            if (dtbl.Rows.Count == 0)
            {
                resultText = "Staff not found.";
                return false;
            }
            objStaffData.StaffID = staffID;
            objStaffData.StaffFirstName = Convert.ToString(dtbl.Rows[0]["stafffirstname"]);
            objStaffData.StaffLastName = Convert.ToString(dtbl.Rows[0]["stafflastname"]);
            return true;
        }
    }
}
