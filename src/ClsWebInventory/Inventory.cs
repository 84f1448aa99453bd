/*
 * Reads and writes inventory data through the CDBUtil helper over one open MySQL connection:
 * vendor groups and vendors, materials and their units, and document templates with their lines.
 * The constructor reads the staff member's document rights and the VAT percent once. The kept shop
 * and staff IDs scope the template queries and stamp each insert, update and cancel. Each template
 * change writes straight to the tables and then calls Template_LoadTemplateDetail, which replaces
 * docData with a fresh copy read back from the database, lines and totals included. List methods
 * append to the caller's list, and failures come back as a false return with the reason in
 * resultText.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Globalization;
using MySql.Data.MySqlClient;
using POSMySQL.POSControl;
using POSInventoryPOROModule;

namespace ClsWebInventory
{
    /// <summary>The inventory work of one shop's staff: templates, their lines, materials and vendors.</summary>
    public class Inventory
    {
        /// <summary>
        /// Query helper and connection both come from the caller, which opens the connection; every
        /// query in this class runs on it.
        /// </summary>
        private CDBUtil objDB;
        private MySqlConnection objCnn;
        /// <summary>
        /// New templates take this shop as templateshopid and searches filter on it, while
        /// Template_LoadTemplateDetail uses the shop ID it is given instead.
        /// </summary>
        private int shopID;
        private int staffID;
        /// <summary>
        /// Read once from the VATPercent app setting and used as a percent, so 7 means 7%.
        /// </summary>
        private decimal vatPercent;
        /// <summary>
        /// Set from the staffs row in the constructor; all three stay false when no row matches the
        /// staff ID.
        /// </summary>
        public bool StaffCanPODocument;
        public bool StaffCanApproveDocument;
        public bool StaffCanCancelDocument;

        public Inventory(CDBUtil objDB, MySqlConnection objCnn, int shopID, int staffID, int langID)
        {
            this.objDB = objDB;
            this.objCnn = objCnn;
            this.shopID = shopID;
            this.staffID = staffID;
            // Parsed with the invariant culture, so the setting is written with a '.' decimal
            // point, e.g. "7.5", whatever the server's culture is.
            this.vatPercent = Convert.ToDecimal(ConfigurationManager.AppSettings["VATPercent"], CultureInfo.InvariantCulture);
            DataTable dtbl = objDB.List("SELECT * FROM staffs WHERE staffid=" + staffID, objCnn);
            if (dtbl.Rows.Count > 0)
            {
                // Only a stored 1 grants a right; any other value leaves it false.
                StaffCanPODocument = Convert.ToInt32(dtbl.Rows[0]["canpodocument"]) == 1;
                StaffCanApproveDocument = Convert.ToInt32(dtbl.Rows[0]["canapprovedocument"]) == 1;
                StaffCanCancelDocument = Convert.ToInt32(dtbl.Rows[0]["cancanceldocument"]) == 1;
            }
        }

        /// <summary>
        /// Decimals go into SQL text with the invariant culture, so 1.5 is written as "1.5" and
        /// never as "1,5" under a culture with a decimal comma.
        /// </summary>
        private static string Num(decimal value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// DateTime.MinValue stands for no date and becomes SQL NULL; any other value becomes a
        /// quoted yyyy-MM-dd date with the time dropped.
        /// </summary>
        private static string SqlDate(DateTime value)
        {
            return value == DateTime.MinValue ? "NULL" : "'" + value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + "'";
        }

        /// <summary>
        /// Inverse of SqlDate: a NULL column reads back as DateTime.MinValue, so an empty date
        /// survives a save and a reload.
        /// </summary>
        private static DateTime ReadDate(object value)
        {
            return value == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(value);
        }

        #region Vendor

        /// <summary>
        /// Appends every vendor group, sorted by name, without clearing objList; always returns
        /// true and leaves resultText as it is.
        /// </summary>
        public bool Vendor_ListVendorGroup(ref List<ListVendorGroup_Data> objList, ref string resultText)
        {
            DataTable dtbl = objDB.List("SELECT vendorgroupid, vendorgroupname FROM vendorgroup ORDER BY vendorgroupname", objCnn);
            foreach (DataRow dr in dtbl.Rows)
            {
                objList.Add(new ListVendorGroup_Data { VendorGroupID = Convert.ToInt32(dr["vendorgroupid"]), VendorGroupName = Convert.ToString(dr["vendorgroupname"]) });
            }
            return true;
        }

        /// <summary>
        /// The shop is a parameter here rather than the instance's shop; matches are appended by
        /// name and the result is always true.
        /// </summary>
        public bool Vendor_ListVendor(int vendorGroupID, int vendorShopID, ref List<ListVendorDetail_Data> objList, ref string resultText)
        {
            DataTable dtbl = objDB.List("SELECT vendorid, vendorname FROM vendors WHERE vendorgroupid=" + vendorGroupID + " AND shopid=" + vendorShopID + " ORDER BY vendorname", objCnn);
            foreach (DataRow dr in dtbl.Rows)
            {
                objList.Add(new ListVendorDetail_Data { VendorID = Convert.ToInt32(dr["vendorid"]), VendorName = Convert.ToString(dr["vendorname"]) });
            }
            return true;
        }

        #endregion

        #region Material

        /// <summary>The material with this code, with the amount and the unit a new line starts from.</summary>
        public bool Material_GetMaterialByCode(string materialCode, DocumentTemplate_Data docData, ref List<ListMaterialDetail_Data> objList, ref string resultText)
        {
            // The subquery picks one unit flagged isdefault=1 for the material; with none,
            // defaultunitid is NULL and AddUnitLargeID becomes 0. A null code is searched as empty
            // text.
            DataTable dtbl = objDB.List("SELECT m.*, (SELECT u.unitlargeid FROM materialunit u WHERE u.materialid=m.materialid AND u.isdefault=1 LIMIT 1) AS defaultunitid " +
                                        "FROM materials m WHERE m.materialcode='" + MySqlHelper.EscapeString(materialCode ?? "") + "'", objCnn);
            foreach (DataRow dr in dtbl.Rows)
            {
                objList.Add(new ListMaterialDetail_Data
                {
                    MaterialID = Convert.ToInt32(dr["materialid"]),
                    MaterialCode = Convert.ToString(dr["materialcode"]),
                    MaterialName = Convert.ToString(dr["materialname"]),
                    AddAmount = 1,
                    AddUnitLargeID = dr["defaultunitid"] == DBNull.Value ? 0 : Convert.ToInt32(dr["defaultunitid"]),
                    MaterialTaxType = Convert.ToInt32(dr["vattype"])
                });
            }
            // The check is on the whole list, so entries the caller put in beforehand count too;
            // only an empty list after the query gives false with "No Data".
            if (objList.Count == 0)
            {
                resultText = "No Data";
                return false;
            }
            return true;
        }

        /// <summary>The materials whose code or name holds the search text.</summary>
        public bool Material_SearchMaterial(string searchText, ref List<ListMaterialDetail_Data> objList, ref string resultText)
        {
            // A null search becomes empty text, and '%%' then matches every row whose code or name
            // is not NULL.
            string search = MySqlHelper.EscapeString(searchText ?? "");
            DataTable dtbl = objDB.List("SELECT materialid, materialcode, materialname FROM materials WHERE materialcode LIKE '%" + search + "%' OR materialname LIKE '%" + search + "%' ORDER BY materialcode", objCnn);
            foreach (DataRow dr in dtbl.Rows)
            {
                objList.Add(new ListMaterialDetail_Data { MaterialID = Convert.ToInt32(dr["materialid"]), MaterialCode = Convert.ToString(dr["materialcode"]), MaterialName = Convert.ToString(dr["materialname"]) });
            }
            return true;
        }

        /// <summary>
        /// Every unit of the material ordered by unitlargeid, each with its default price and
        /// default flag; an empty list when the material has no units.
        /// </summary>
        public List<MaterialUnitForDocDetail_Data> GetMaterialUnitNameForAddUpdateDocDetail(DocumentTemplate_Data docData, int editDocDetailID, int materialID, bool isSmallUnit, int shopID)
        {
            List<MaterialUnitForDocDetail_Data> objList = new List<MaterialUnitForDocDetail_Data>();
            DataTable dtbl = objDB.List("SELECT * FROM materialunit WHERE materialid=" + materialID + " ORDER BY unitlargeid", objCnn);
            foreach (DataRow dr in dtbl.Rows)
            {
                objList.Add(new MaterialUnitForDocDetail_Data
                {
                    UnitLargeID = Convert.ToInt32(dr["unitlargeid"]),
                    UnitLargeName = Convert.ToString(dr["unitlargename"]),
                    DefaultPrice = Convert.ToDecimal(dr["defaultprice"]),
                    IsDefault = Convert.ToInt32(dr["isdefault"]) == 1
                });
            }
            return objList;
        }

        /// <summary>Amount x price, less the discount (an amount, or that percent when isDiscount);
        /// an ExcludeVat line adds VAT on top.</summary>
        public decimal CalculateMaterialTotalPrice(decimal amount, decimal pricePerUnit, decimal discount, bool isDiscount, int vatType)
        {
            // With VATPercent 7: amount 10, price 5, discount 10 and isDiscount true give total
            // 50, netPrice 50 - 5 = 45, and ExcludeVat adds 3.15 for 48.15. With isDiscount false
            // the 10 is taken off as an amount, giving 40 before VAT. Vattable and other types
            // return the net unchanged.
            decimal total = amount * pricePerUnit;
            decimal netPrice = total - (isDiscount ? total * discount / 100 : discount);
            if (vatType == (int)Material_Data.VATType.ExcludeVat)
            {
                netPrice += netPrice * vatPercent / 100;
            }
            return netPrice;
        }

        #endregion

        #region Template

        public bool Template_NewTemplateDocument(int documentTypeID, ref DocumentTemplate_Data docData, ref string resultText)
        {
            // The next ID is the shop's highest template ID plus one, e.g. existing 1, 2 and 5
            // give 6; COALESCE makes a shop with no templates start at 1.
            DataTable dtbl = objDB.List("SELECT COALESCE(MAX(templateid), 0) + 1 AS newid FROM documenttemplate WHERE templateshopid=" + shopID, objCnn);
            int templateID = Convert.ToInt32(dtbl.Rows[0]["newid"]);
            // A new template starts in status New with only its type, creator and insert time set;
            // the reload then fills docData from this row.
            objDB.sqlExecute("INSERT INTO documenttemplate (templateid, templateshopid, documenttypeid, templatestatus, insertstaffid, insertdate) VALUES (" +
                             templateID + "," + shopID + "," + documentTypeID + "," + (int)DocumentTemplate_Data.Status.New + "," + staffID + ", NOW())", objCnn);
            return Template_LoadTemplateDetail(templateID, shopID, 0, 0, ref docData, ref resultText);
        }

        public bool Template_SaveTemplateDataIntoDB(ref DocumentTemplate_Data docData, string templateCode, string templateName, string templateNote, ref string resultText)
        {
            // Passes on the vendor, tax type and dates already in docData, so only code, name and
            // note take new values.
            return Template_SaveTemplateDataIntoDB(ref docData, templateCode, templateName, templateNote, docData.VendorID, docData.DefaultTaxType, docData.FromDate, docData.ToDate, ref resultText);
        }

        public bool Template_SaveTemplateDataIntoDB(ref DocumentTemplate_Data docData, string templateCode, string templateName, string templateNote,
                                                    int vendorID, int defaultTaxType, DateTime fromDate, DateTime toDate, ref string resultText)
        {
            // Every save sets the status to Saved, whatever it was before, and records this staff
            // member and the time as the last update; the row is found by docData's template and
            // shop IDs.
            objDB.sqlExecute("UPDATE documenttemplate SET templatecode='" + MySqlHelper.EscapeString(templateCode) + "', templatename='" + MySqlHelper.EscapeString(templateName) +
                             "', templatenote='" + MySqlHelper.EscapeString(templateNote) + "', vendorid=" + vendorID + ", defaulttaxtype=" + defaultTaxType +
                             ", fromdate=" + SqlDate(fromDate) + ", todate=" + SqlDate(toDate) + ", templatestatus=" + (int)DocumentTemplate_Data.Status.Saved +
                             ", updatestaffid=" + staffID + ", updatedate=NOW() WHERE templateid=" + docData.TemplateID + " AND templateshopid=" + docData.TemplateShopID, objCnn);
            return Template_LoadTemplateDetail(docData.TemplateID, docData.TemplateShopID, 0, 0, ref docData, ref resultText);
        }

        public bool Template_CancelTemplate(ref DocumentTemplate_Data docData, ref string resultText)
        {
            // Cancelling only changes the status and records who cancelled and when; the lines
            // stay in the database.
            objDB.sqlExecute("UPDATE documenttemplate SET templatestatus=" + (int)DocumentTemplate_Data.Status.Cancelled + ", cancelstaffid=" + staffID +
                             ", canceldate=NOW() WHERE templateid=" + docData.TemplateID + " AND templateshopid=" + docData.TemplateShopID, objCnn);
            return Template_LoadTemplateDetail(docData.TemplateID, docData.TemplateShopID, 0, 0, ref docData, ref resultText);
        }

        /// <summary>This shop's templates whose code or name holds the search text, without their lines.</summary>
        public bool Template_SearchTemplate(string searchText, ref List<DocumentTemplate_Data> objList, ref string resultText)
        {
            string search = MySqlHelper.EscapeString(searchText ?? "");
            // Only the listed columns are read, so vendor, dates and lines are not filled in the
            // results.
            DataTable dtbl = objDB.List("SELECT templateid, documenttypeid, templatecode, templatename, templatestatus FROM documenttemplate WHERE templateshopid=" + shopID +
                                        " AND (templatecode LIKE '%" + search + "%' OR templatename LIKE '%" + search + "%') ORDER BY templateid", objCnn);
            foreach (DataRow dr in dtbl.Rows)
            {
                objList.Add(new DocumentTemplate_Data
                {
                    TemplateID = Convert.ToInt32(dr["templateid"]),
                    TemplateShopID = shopID,
                    DocumentType = Convert.ToInt32(dr["documenttypeid"]),
                    TemplateCode = Convert.ToString(dr["templatecode"]),
                    TemplateName = Convert.ToString(dr["templatename"]),
                    TemplateStatus = Convert.ToInt32(dr["templatestatus"])
                });
            }
            return true;
        }

        /// <summary>Loads the template with its lines and totals; docData is always set, a new one when there is nothing to load.</summary>
        public bool Template_LoadTemplateDetail(int templateID, int templateShopID, int oldTemplateID, int oldTemplateShopID, ref DocumentTemplate_Data docData, ref string resultText)
        {
            // docData is replaced before any check, so on every false return the caller gets an
            // empty template and its earlier contents are gone.
            docData = new DocumentTemplate_Data();
            // ID 0 means no template: false with an empty resultText rather than an error message.
            if (templateID == 0)
            {
                resultText = "";
                return false;
            }
            // The LEFT JOIN still finds a template whose vendor row is missing; its vendor group
            // then reads as 0.
            DataTable dtbl = objDB.List("SELECT t.*, COALESCE(v.vendorgroupid, 0) AS vendorgroupid FROM documenttemplate t LEFT JOIN vendors v ON v.vendorid=t.vendorid " +
                                        "WHERE t.templateid=" + templateID + " AND t.templateshopid=" + templateShopID, objCnn);
            if (dtbl.Rows.Count == 0)
            {
                resultText = "Document template not found.";
                return false;
            }
            DataRow dr = dtbl.Rows[0];
            docData.TemplateID = templateID;
            docData.TemplateShopID = templateShopID;
            docData.DocumentType = Convert.ToInt32(dr["documenttypeid"]);
            docData.TemplateCode = Convert.ToString(dr["templatecode"]);
            docData.TemplateName = Convert.ToString(dr["templatename"]);
            docData.TemplateNote = Convert.ToString(dr["templatenote"]);
            docData.TemplateStatus = Convert.ToInt32(dr["templatestatus"]);
            docData.VendorID = Convert.ToInt32(dr["vendorid"]);
            docData.VendorGroupID = Convert.ToInt32(dr["vendorgroupid"]);
            docData.DefaultTaxType = Convert.ToInt32(dr["defaulttaxtype"]);
            docData.FromDate = ReadDate(dr["fromdate"]);
            docData.ToDate = ReadDate(dr["todate"]);
            docData.InsertStaffID = Convert.ToInt32(dr["insertstaffid"]);
            docData.UpdateStaffID = Convert.ToInt32(dr["updatestaffid"]);
            docData.CancelStaffID = Convert.ToInt32(dr["cancelstaffid"]);

            // Lines come back in TemplateDetailOrdering order, ties broken by line ID. When the
            // material or unit row is missing, the code, name and unit name come back empty.
            dtbl = objDB.List("SELECT d.*, COALESCE(m.materialcode, '') AS materialcode, COALESCE(m.materialname, '') AS materialname, COALESCE(u.unitlargename, '') AS unitlargename " +
                              "FROM documenttemplatedetail d LEFT JOIN materials m ON m.materialid=d.productid LEFT JOIN materialunit u ON u.materialid=d.productid AND u.unitlargeid=d.unitid " +
                              "WHERE d.templateid=" + templateID + " AND d.templateshopid=" + templateShopID + " ORDER BY d.TemplateDetailOrdering, d.templatedetailid", objCnn);
            // Totals are summed here from each line's amount, price, discount and VAT type; the
            // stored netprice column is read into the line but not used in the totals.
            DocSummary_Data summary = docData.DocSummary;
            foreach (DataRow drDetail in dtbl.Rows)
            {
                DocDetail_Data detail = new DocDetail_Data
                {
                    DocDetailID = Convert.ToInt32(drDetail["templatedetailid"]),
                    DocumentID = templateID,
                    DocumentShopID = templateShopID,
                    DocDetailOrdering = Convert.ToInt32(drDetail["TemplateDetailOrdering"]),
                    MaterialID = Convert.ToInt32(drDetail["productid"]),
                    MaterialCode = Convert.ToString(drDetail["materialcode"]),
                    MaterialName = Convert.ToString(drDetail["materialname"]),
                    SupplierMaterialCode = Convert.ToString(drDetail["suppliermaterialcode"]),
                    Amount = Convert.ToDecimal(drDetail["amount"]),
                    UnitID = Convert.ToInt32(drDetail["unitid"]),
                    UnitName = Convert.ToString(drDetail["unitlargename"]),
                    PricePerUnit = Convert.ToDecimal(drDetail["priceperunit"]),
                    MaterialDiscount = Convert.ToDecimal(drDetail["discount"]),
                    MaterialVATType = Convert.ToInt32(drDetail["vattype"]),
                    MaterialNetPrice = Convert.ToDecimal(drDetail["netprice"]),
                    DeliveryCost = Convert.ToDecimal(drDetail["deliverycost"]),
                    DeliveryCost2 = Convert.ToDecimal(drDetail["deliverycost2"])
                };
                docData.TemplateDetailList.Add(detail);

                // Line net before VAT, e.g. 10 x 5 less a discount of 5 gives 45.
                decimal netPrice = detail.Amount * detail.PricePerUnit - detail.MaterialDiscount;
                summary.SubTotal += detail.Amount * detail.PricePerUnit;
                summary.Discount += detail.MaterialDiscount;
                // ExcludeVat puts VAT on top: with VATPercent 7, a net of 45 adds 3.15 to both
                // TotalVAT and GrandTotal.
                if (detail.MaterialVATType == (int)Material_Data.VATType.ExcludeVat)
                {
                    summary.TotalVAT += netPrice * vatPercent / 100;
                    summary.GrandTotal += netPrice * vatPercent / 100;
                }
                else if (detail.MaterialVATType == (int)Material_Data.VATType.Vattable)
                {
                    // Vattable prices already hold VAT, so only the share inside is counted and
                    // GrandTotal is not raised: 107 x 7 / 107 = 7. Any other VAT type adds nothing
                    // to TotalVAT.
                    summary.TotalVAT += netPrice * vatPercent / (100 + vatPercent);
                }
            }
            // NetPrice is before VAT. GrandTotal then becomes NetPrice plus the ExcludeVat VAT
            // already added, e.g. 45 + 3.15 = 48.15.
            summary.NetPrice = summary.SubTotal - summary.Discount;
            summary.GrandTotal += summary.NetPrice;
            return true;
        }

        #endregion

        #region Template detail

        public bool Template_AddDocDetailForTransferRequest(ref DocumentTemplate_Data docData, int materialID, decimal amount, int unitID, int materialOrdering, ref string resultText)
        {
            // Transfer request lines carry no price, discount or supplier code: all are zero or
            // empty and NotVattable, so their net price and totals come to 0.
            return Template_AddDocDetailForRODocument(ref docData, materialID, amount, unitID, 0, 0, 0, (int)Material_Data.VATType.NotVattable, materialOrdering, "", 0, 0,
                                                      0, 0, 0, 0, 0, "", "", "", "", "", ref resultText);
        }

        public bool Template_AddDocDetailForRODocument(ref DocumentTemplate_Data docData, int materialID, decimal amount, int unitID, decimal pricePerUnit,
                                                       decimal discountAmount, decimal discountPercent, int vatType, int materialOrdering, string supplierMaterialCode,
                                                       decimal deliveryCost, decimal deliveryCost2, decimal extValue1, decimal extValue2, decimal extValue3, decimal extValue4, decimal extValue5,
                                                       string extText1, string extText2, string extText3, string extText4, string extText5, ref string resultText)
        {
            // Checked against docData's loaded lines, not the table, so docData must be current.
            // The 0 excludes no line because line IDs start at 1, and a duplicate returns before
            // anything is written.
            if (!CheckMaterialNotInTemplate(docData, materialID, 0, ref resultText))
            {
                return false;
            }
            // Line IDs are numbered per template: the highest plus one, or 1 for a template with
            // no lines.
            DataTable dtbl = objDB.List("SELECT COALESCE(MAX(templatedetailid), 0) + 1 AS newid FROM documenttemplatedetail WHERE templateid=" + docData.TemplateID + " AND templateshopid=" + docData.TemplateShopID, objCnn);
            int docDetailID = Convert.ToInt32(dtbl.Rows[0]["newid"]);
            // Only the keys and material are inserted here; UpdateDocDetail then writes amount,
            // price and the other values into this same row.
            objDB.sqlExecute("INSERT INTO documenttemplatedetail (templatedetailid, templateid, templateshopid, productid) VALUES (" +
                             docDetailID + "," + docData.TemplateID + "," + docData.TemplateShopID + "," + materialID + ")", objCnn);
            return UpdateDocDetail(ref docData, docDetailID, materialID, amount, unitID, pricePerUnit, discountAmount, discountPercent, vatType, materialOrdering, supplierMaterialCode, deliveryCost, deliveryCost2, ref resultText);
        }

        public bool Template_UpdateDocDetailForTransferRequest(ref DocumentTemplate_Data docData, int indexList, int materialID, decimal amount, int unitID, int materialOrdering, ref string resultText)
        {
            return Template_UpdateDocDetailForRODocument(ref docData, indexList, materialID, amount, unitID, 0, 0, 0, (int)Material_Data.VATType.NotVattable, materialOrdering, "", 0, 0,
                                                         0, 0, 0, 0, 0, "", "", "", "", "", ref resultText);
        }

        /// <summary>Updates the line at indexList in docData's list of lines.</summary>
        public bool Template_UpdateDocDetailForRODocument(ref DocumentTemplate_Data docData, int indexList, int materialID, decimal amount, int unitID, decimal pricePerUnit,
                                                          decimal discountAmount, decimal discountPercent, int vatType, int materialOrdering, string supplierMaterialCode,
                                                          decimal deliveryCost, decimal deliveryCost2, decimal extValue1, decimal extValue2, decimal extValue3, decimal extValue4, decimal extValue5,
                                                          string extText1, string extText2, string extText3, string extText4, string extText5, ref string resultText)
        {
            // indexList is a position in TemplateDetailList as last loaded, so it must follow that
            // order; an index out of range throws.
            int docDetailID = docData.TemplateDetailList[indexList].DocDetailID;
            // The line's own ID is passed so that keeping the same material on this line is not
            // taken for a duplicate.
            if (!CheckMaterialNotInTemplate(docData, materialID, docDetailID, ref resultText))
            {
                return false;
            }
            return UpdateDocDetail(ref docData, docDetailID, materialID, amount, unitID, pricePerUnit, discountAmount, discountPercent, vatType, materialOrdering, supplierMaterialCode, deliveryCost, deliveryCost2, ref resultText);
        }

        public bool Template_DeleteTemplateDocDetail(int[] docDetailIDs, ref DocumentTemplate_Data docData, ref string resultText)
        {
            // An empty selection writes nothing and returns false with a prompt; docData is not
            // reloaded.
            if (docDetailIDs.Length == 0)
            {
                resultText = "Please select the materials to delete.";
                return false;
            }
            // The IDs are joined into the IN list, e.g. {3, 7} gives IN (3,7); an ID not in this
            // template matches no row.
            objDB.sqlExecute("DELETE FROM documenttemplatedetail WHERE templateid=" + docData.TemplateID + " AND templateshopid=" + docData.TemplateShopID +
                             " AND templatedetailid IN (" + string.Join(",", docDetailIDs) + ")", objCnn);
            return Template_LoadTemplateDetail(docData.TemplateID, docData.TemplateShopID, 0, 0, ref docData, ref resultText);
        }

        /// <summary>
        /// True when no line other than exceptDocDetailID already uses the material; on a match,
        /// resultText names that line's material code.
        /// </summary>
        private bool CheckMaterialNotInTemplate(DocumentTemplate_Data docData, int materialID, int exceptDocDetailID, ref string resultText)
        {
            foreach (DocDetail_Data detail in docData.TemplateDetailList)
            {
                if (detail.MaterialID == materialID && detail.DocDetailID != exceptDocDetailID)
                {
                    resultText = "Material " + detail.MaterialCode + " is already in this template.";
                    return false;
                }
            }
            return true;
        }

        private bool UpdateDocDetail(ref DocumentTemplate_Data docData, int docDetailID, int materialID, decimal amount, int unitID, decimal pricePerUnit, decimal discountAmount,
                                     decimal discountPercent, int vatType, int materialOrdering, string supplierMaterialCode, decimal deliveryCost, decimal deliveryCost2, ref string resultText)
        {
            // A percent above 0 takes priority over the amount: 10 x 5 at 10% gives 5; otherwise
            // discountAmount is used as given. The result is always an amount, which is why
            // isDiscount is false below.
            decimal discount = discountPercent > 0 ? amount * pricePerUnit * discountPercent / 100 : discountAmount;
            // The stored netprice includes VAT for ExcludeVat lines, e.g. 48.15 for 10 x 5 less 5
            // with VATPercent 7.
            objDB.sqlExecute("UPDATE documenttemplatedetail SET productid=" + materialID + ", amount=" + Num(amount) + ", unitid=" + unitID + ", priceperunit=" + Num(pricePerUnit) +
                             ", discount=" + Num(discount) + ", vattype=" + vatType + ", netprice=" + Num(CalculateMaterialTotalPrice(amount, pricePerUnit, discount, false, vatType)) +
                             ", TemplateDetailOrdering=" + materialOrdering + ", suppliermaterialcode='" + MySqlHelper.EscapeString(supplierMaterialCode ?? "") +
                             "', deliverycost=" + Num(deliveryCost) + ", deliverycost2=" + Num(deliveryCost2) +
                             " WHERE templatedetailid=" + docDetailID + " AND templateid=" + docData.TemplateID + " AND templateshopid=" + docData.TemplateShopID, objCnn);
            // Every add and update ends in a reload, so afterwards docData and its totals match
            // the table.
            return Template_LoadTemplateDetail(docData.TemplateID, docData.TemplateShopID, 0, 0, ref docData, ref resultText);
        }

        #endregion
    }
}
