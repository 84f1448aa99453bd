/*
 * Fills the template edit page from a DocumentTemplate_Data object: header fields, vendor, status,
 * dates, the detail rows and a footer naming the staff who created, updated or cancelled the
 * template. The detail rows are built as HTML strings in three builders, which become the tr1, tr2
 * and ft literals, while many server controls are hidden with display:none depending on whether
 * the document type uses price columns. When the query string picks a detail row, that row is left
 * out of the table and its values are loaded into the edit row (trEdit), with the line total
 * recomputed by objInv.CalculateMaterialTotalPrice. When a material has just been chosen in the
 * search popup, that material is looked up by code and loaded into the same edit fields instead.
 * Focus is then moved to the next input according to the FocusControl value passed in, which gives
 * the edit row its keyboard order.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;
using System.Collections.Generic;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using POSInventoryPOROModule;
using ClsWebInventory;
using MySql.Data.MySqlClient;
public partial class Inventory_DocumentTemplate_New : System.Web.UI.Page,System.Web.SessionState.IRequiresSessionState 
{
  /// <summary>
  /// Encodes in three layers because the value sits in a URL, inside a JavaScript string literal,
  /// inside an HTML onclick attribute; the innermost context is encoded first. For example
  /// "x&amp;y" becomes "x%26y" after UrlEncode, so it can't start a new query parameter, and the
  /// later steps keep it from closing the script string or the attribute.
  /// </summary>
  private static string ScriptUrlValue(string value)
        {
            return HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(HttpUtility.UrlEncode(value)));
        }

  /// <summary>
  /// Renders the whole page state for one template; actionBy names the control that triggered the
  /// postback, and it decides which detail ID is taken into edit, whether the typed price or the
  /// stored price is used, and where focus goes at the end.
  /// </summary>
  public void ShowReport(POSInventoryPOROModule.DocumentTemplate_Data objDocData,FocusControl actionBy)
        {
            //-- html ---//
            string bgcolor = "";
            // Stays 0 until the row being edited is found, then becomes -1; rows before that point
            // go to SB (the editable table with checkboxes) and rows after it go to SB2, which has
            // no checkbox or link.
            int selectPosition = 0;
            // SB feeds tr1, SB2 feeds tr2 and SB3 feeds the table footer ft; SB and SB2 are
            // created again before the row loop, so these first instances are never written to.
            System.Text.StringBuilder SB = new StringBuilder();
            System.Text.StringBuilder SB2 = new StringBuilder();
            System.Text.StringBuilder SB3 = new StringBuilder();
            ////--- End controls ---//

            ////--- Screen Data ---//
            int DocDetailID = 0;
            string MaterialCode = "";
            string resultText = "";
            // Alternates between 0 and 1 across both SB and SB2, so the row1/row0 striping carries
            // on across the gap left by the row being edited.
            int iRecord = 0;
            // Becomes true only when a detail row matches DocDetailID; it then shows trEdit and
            // selects the branch that loads that row into the edit fields.
            bool Status = false;
            int SearchUnitID = 0;
            int SearchMaterialType = 0;
            decimal Amount = 0;
            decimal Discount = 0;
            bool isDiscount = false;
            decimal PricePerUnit = 0;
            decimal TotalPricePerUnit = 0;
            int EditOrdering = 0;
            string SupplierMaterialCode = "";
            decimal deliveryCost = 0;
            decimal deliveryCost2 = 0;
            //// --- End Screen --- /// 
            if (Conversions.ToDouble(ddlDiscount.SelectedValue) == 2)
            {
                // A discount dropdown value of 2 turns isDiscount on; it is passed to every
                // CalculateMaterialTotalPrice call in this method.
                isDiscount = true;
            }
            
            // A new template has no stored status to show, so a dash is displayed instead of a
            // looked-up label.
            if (objDocData.TemplateStatus == (int)DocumentTemplate_Data.Status.New)
            {
                lbDocumentStatus.Text = "-";
            }
            else
            {
                // Looks up the language-specific status names and takes the text of the first
                // entry whose Value equals the template status; if none matches, the label keeps
                // whatever text it already had.
                List<ListItem_Data> docStatusList = Documents.Status(langID);
                if (docStatusList.Count > 0)
                {
                    for (int i = 0; i <= (docStatusList.Count - 1); i++)
                    {
                        if (docStatusList[i].Value == objDocData.TemplateStatus)
                        {
                            lbDocumentStatus.Text = docStatusList[i].Text;
                            break;
                        }
                    }
                }
            }

            /////////////// Vendor Group ///////////////////
            if (Request.QueryString["vendorGroupID"] != null)
            {
                // A vendor group in the query string wins over the one stored in the template. The
                // vendor list has to be refilled by ShowVendor before ddlVendor.SelectedValue is
                // set, or the vendor ID would not be among its items.
                ddlVendorGroup.SelectedValue = Request.QueryString["vendorGroupID"];
                ShowVendor(Conversions.ToInteger(Request.QueryString["vendorGroupID"]), InvId);
                ddlVendor.SelectedValue = Request.QueryString["vendorID"];
                GetDefaultVAT();
            }
            else if (objDocData.VendorGroupID > 0)
            {
                // Same order as above, taken from the stored template: fill the vendor list for
                // the group first, select the vendor, then load the default VAT.
                ddlVendorGroup.SelectedValue = Conversions.ToString(objDocData.VendorGroupID);
                ShowVendor(objDocData.VendorGroupID, InvId);
                ddlVendor.SelectedValue = Conversions.ToString(objDocData.VendorID);
                GetDefaultVAT();
            }
            // This setting chooses between the two column layouts used for the rest of the method;
            // it is also kept in the UsePriceSetting hidden field so the value reaches the page as
            // well.
            int isUsePrice = Documents.IsDocumentTemplateUsePriceColumn(objDB, objCnn, langID, objDocData.DocumentType);
            UsePriceSetting.Value = Conversions.ToString(isUsePrice);

            txtTemplateName.Text = objDocData.TemplateName;
            txtTemplateCode.Text = objDocData.TemplateCode;
            txtNote.Text = objDocData.TemplateNote;

            if (ddlDocumentType.Items.Count > 0)
            {
                // Only set when the list has items, because setting SelectedValue on an empty
                // dropdown list would fail.
                ddlDocumentType.SelectedValue = Conversions.ToString(objDocData.DocumentType);
            }
            // A from-date at or below DateTime.MinValue counts as unset, and "-1" is selected in
            // the day, month and year lists.
            if (objDocData.FromDate <= DateTime.MinValue)
            {
                RdoFromDate_DdlDay.SelectedValue = "-1";
                RdoFromDate_DdlMonth.SelectedValue = "-1";
                RdoFromDate_DdlYear.SelectedValue = "-1";
            }
            else
            {
                RdoFromDate_DdlDay.SelectedValue = Conversions.ToString(objDocData.FromDate.Day);
                RdoFromDate_DdlMonth.SelectedValue = Conversions.ToString(objDocData.FromDate.Month);
                // A stored year of 2000 is shown as the current year; any other year is shown as
                // stored.
                RdoFromDate_DdlYear.SelectedValue = Conversions.ToString((objDocData.FromDate.Year == 2000) ? DateAndTime.Now.Year : objDocData.FromDate.Year);
            }
            // A to-date with year 9999 or later, or equal to DateTime.MinValue, counts as
            // open-ended and shows "-1" in all three lists. The non-short-circuit | evaluates both
            // tests, which is harmless here.
            if (objDocData.ToDate.Year >= 9999 | objDocData.ToDate == DateTime.MinValue)
            {
                RdoToDate_DdlDay.SelectedValue = "-1";
                RdoToDate_DdlMonth.SelectedValue = "-1";
                RdoToDate_DdlYear.SelectedValue = "-1";
            }
            else
            {
                RdoToDate_DdlDay.SelectedValue = Conversions.ToString(objDocData.ToDate.Day);
                RdoToDate_DdlMonth.SelectedValue = Conversions.ToString(objDocData.ToDate.Month);
                RdoToDate_DdlYear.SelectedValue = Conversions.ToString(objDocData.ToDate.Year);
            }

            //////////////////////////////// Footer Render ///////////////////////////////////////////////
            if (Request.QueryString["Action"] != null)
            {
                // EditDocMode and any other Action value show Save and Delete and hide Cancel;
                // EditDocModeAndNotEdit hides Delete and shows Cancel instead. With no Action in
                // the query string the buttons keep their markup defaults.
                if (Conversions.ToDouble(Request.QueryString["Action"]) == EditDocMode)
                {
                    btnSaveMaterial.Visible = true;
                    btnDelete.Visible = true;
                    btnCancelMaterial.Visible = false;
                }
                else if (Conversions.ToDouble(Request.QueryString["Action"]) == EditDocModeAndNotEdit)
                {
                    btnSaveMaterial.Visible = true;
                    btnDelete.Visible = false;
                    btnCancelMaterial.Visible = true;
                }
                else
                {
                    btnSaveMaterial.Visible = true;
                    btnDelete.Visible = true;
                    btnCancelMaterial.Visible = false;
                }
            }
            ///////////////////////////////////////////////////////////////////////////////////
            chk.InnerHtml = " <input type=\"checkbox\" id=\"chks_11\" type=\"checkbox\" class=\"chks_11\">";
            // The search button is live only when checkConHQ is true. Its popup URL carries the
            // current Action, document ID and shop ID, each passed through ScriptUrlValue, and
            // ends with from=docTemplate.
            if (checkConHQ)
            {
                bts.InnerHtml = "<button id=\"btnSearchMaterial\" type=\"button\" runat=\"server\" style=\"width: 100%;\" onclick=\"JavaScript: newWindow = window.open( '../Inventory/SearchMaterials.aspx?Action=" + ScriptUrlValue(Request.QueryString["Action"]) + "&RequestFormID=DocumentTemplate_New&DocumentID=" + ScriptUrlValue(hdfDocumentID.Value) + "&DocumentShopID=" + ScriptUrlValue(hdfDocumentShopID.Value) + pms_url + "&from=docTemplate', '', 'width=900,height=600,toolbar=0,location=0,directories=0,status=0,menuBar=0,scrollBars=1,resizable=1' ); newWindow.focus()\">...</button>";
            }
            else
            {
                // Rendered disabled, so no material can be picked from the search popup.
                bts.InnerHtml = "<button id=\"btnSearchMaterial\" type=\"button\" runat=\"server\" style=\"width: 100%;\" disabled=\"disabled\">...</button>";
            }

            // Delete is disabled when the template has no detail rows to delete.
            if (objDocData.TemplateDetailList.Count > 0)
            {
                btnDelete.Disabled = false;
            }
            else
            {
                btnDelete.Disabled = true;
            }
            ////////////// Rander table document des ////////////////////
            SB2 = new StringBuilder();
            SB = new StringBuilder();

            // Rebuilds the position list on every call. Values have the form
            // "position-kind[-ordering]", where kind 1 is the first slot, 2 is after an existing
            // row and 3 is the end.
            ddlorder.Items.Clear();
            ddlorder.Items.Insert(0, txtRow1);
            ddlorder.Items[0].Value = "10-1";

            if (objDocData.TemplateDetailList.Count > 0)
            {
                //// -- store ordering to ddl -- ////
                for (int i = 0; i <= (objDocData.TemplateDetailList.Count - 1); i++)
                {
                    // For 3 detail rows this builds "10-1", then "20-2-o1", "30-2-o2" and
                    // "40-2-o3" (o being each row's DocDetailOrdering), then "50-3"; the texts are
                    // txtRow1, txtRow3 + "1-2" and so on, then txtRow2.
                    ddlorder.Items.Insert(i + 1, txtRow3 + Conversions.ToString(i + 1) + "-" + Conversions.ToString(i + 2));
                    ddlorder.Items[i + 1].Value = Conversions.ToString((i + 2) * 10) + "-2-" + Conversions.ToString(objDocData.TemplateDetailList[i].DocDetailOrdering);
                }
                ddlorder.Items.Insert((objDocData.TemplateDetailList.Count + 1), txtRow2);
                // The last slot always sits one step of 10 past the final row's slot.
                ddlorder.Items[(objDocData.TemplateDetailList.Count + 1)].Value = Conversions.ToString((objDocData.TemplateDetailList.Count + 2) * 10) + "-3";

                // A new material is placed at the end by default; the edit branch further down may
                // overwrite this with the row's own ordering value.
                ddlorder.SelectedValue = Conversions.ToString((objDocData.TemplateDetailList.Count + 2) * 10) + "-3";

                /// For edit
                if (Request.QueryString["selMaterial"] != null)
                {
                    // After a material is picked in the popup (selMaterial present), the first
                    // render uses -1 so that the freshly picked material, and not a stored row,
                    // fills the edit fields; later postbacks go back to the DocDetailID from the
                    // query string.
                    switch (actionBy)
                    {
                        case FocusControl.Initail:
                            DocDetailID = -1;
                            break;
                        default:
                            if (Request.QueryString["ModeEdit"] != null)
                            {
                                DocDetailID = Conversions.ToInteger(Request.QueryString["DocDetailID"]);
                            }
                            break;
                    }
                }
                else
                {
                    // Without selMaterial, a ModeEdit flag alone picks the row to edit; with no
                    // flag, DocDetailID stays 0.
                    if (Request.QueryString["ModeEdit"] != null)
                    {
                        DocDetailID = Conversions.ToInteger(Request.QueryString["DocDetailID"]);
                    }
                }

                // Each detail row takes exactly one of three paths: it is the row being edited
                // (loaded into the edit fields and left out of the tables), it comes before that
                // row (SB), or it comes after it (SB2).
                for (int iPur = 0; iPur <= (objDocData.TemplateDetailList.Count - 1); iPur++)
                {
                    // DocDetailID matching is the only thing that puts a row into edit mode; at
                    // most one row is expected to match, and each match resets selectPosition to
                    // -1.
                    if (DocDetailID == objDocData.TemplateDetailList[iPur].DocDetailID)
                    {
                        Status = true;
                        MaterialCode = objDocData.TemplateDetailList[iPur].MaterialCode;
                        SearchUnitID = objDocData.TemplateDetailList[iPur].UnitID;
                        SearchMaterialType = objDocData.TemplateDetailList[iPur].MaterialVATType;
                        Amount = objDocData.TemplateDetailList[iPur].Amount;
                        // Each price is formatted with the currency format and parsed back, so the
                        // edit fields start from the value at the precision shown on screen and
                        // not the full stored precision.
                        PricePerUnit = Conversions.ToDecimal(objDocData.TemplateDetailList[iPur].PricePerUnit.ToString(formatObject.CurrencyFormat,InvC));
                        Discount = Conversions.ToDecimal(objDocData.TemplateDetailList[iPur].MaterialDiscount.ToString(formatObject.CurrencyFormat,InvC));
                        TotalPricePerUnit = Conversions.ToDecimal(objDocData.TemplateDetailList[iPur].MaterialNetPrice.ToString(formatObject.CurrencyFormat,InvC));
                        EditOrdering = objDocData.TemplateDetailList[iPur].DocDetailOrdering;
                        SupplierMaterialCode = objDocData.TemplateDetailList[iPur].SupplierMaterialCode;
                        deliveryCost = Conversions.ToDecimal(objDocData.TemplateDetailList[iPur].DeliveryCost.ToString(formatObject.CurrencyFormat, InvC));
                        deliveryCost2 = Conversions.ToDecimal(objDocData.TemplateDetailList[iPur].DeliveryCost2.ToString(formatObject.CurrencyFormat, InvC));
                        selectPosition = -1;
                        // Keeps the list index of the row being edited so the page can locate it
                        // again on the next postback.
                        hdfIndexList.Value = Conversions.ToString(iPur);
                        // The edit row takes the same column layout as the table: with prices,
                        // only discount and total are hidden; without them, price and VAT are
                        // hidden too. The summary rows (net price, discount, VAT, subtotal, grand
                        // total) are hidden in both layouts.
                        if (isUsePrice == (int)enumTemplateUsePriceColumn.enable)
                        {
                                thDiscount.Style.Add("display", "none");
                                thTotal.Style.Add("display", "none");
                                tdtxtDiscount.Style.Add("display", "none");
                                tdTotal.Style.Add("display", "none");
                                trNetPrice.Style.Add("display", "none");
                                trDiscount.Style.Add("display", "none");
                                trTotalVAT.Style.Add("display", "none");
                                trSubTotal.Style.Add("display", "none");
                                trGrandTotal.Style.Add("display", "none");
                        }
                        else
                        {
                                thDiscount.Style.Add("display", "none");
                                thVAT.Style.Add("display", "none");
                                thTotal.Style.Add("display", "none");

                                tdPricePerUnit.Style.Add("display", "none");
                                tdtxtDiscount.Style.Add("display", "none");
                                tdddlVAT.Style.Add("display", "none");
                                tdTotal.Style.Add("display", "none");
                                trNetPrice.Style.Add("display", "none");
                                trDiscount.Style.Add("display", "none");
                                trTotalVAT.Style.Add("display", "none");
                                trSubTotal.Style.Add("display", "none");
                                trGrandTotal.Style.Add("display", "none");
                        }
                    }
                    else if (selectPosition > -1)
                    {
                        // The stripe class flips on every rendered row; bgcolor is always empty,
                        // so it adds nothing to the tag.
                        if (iRecord == 0)
                        {
                            SB.Append("<tr class=\"row1\"" + bgcolor + ">");
                            iRecord = 1;
                        }
                        else
                        {
                            SB.Append("<tr class=\"row0\"" + bgcolor + ">");
                            iRecord = 0;
                        }
                        SB.Append("<td style=\"text-align:center;\">" + Conversions.ToString(iPur + 1) + "</td>");
                        // The checkbox value is the DocDetailID, which is how the rows ticked for
                        // deletion are identified; the chks_12 class sets these apart from the
                        // header checkbox chks_11.
                        SB.Append("<td style=\"text-align:center;\"><input type=\"checkbox\" id=\"cb" + Conversions.ToString(iPur) + "\" class=\"chks_12\" name=\"chk\" value=\"" + Conversions.ToString(objDocData.TemplateDetailList[iPur].DocDetailID) + "\"></td>");

                        // Only rows of an approved template get a link, and it reopens the page in
                        // EditDocModeAndNotEdit mode for that row. The DocDetailOrdering it passes
                        // has the same "(index+2)*10-2-ordering" form as the ddlorder values, so
                        // the edit branch can select it directly.
                        if (objDocData.TemplateStatus == (int)Document_Data.Status.Approved)
                        {
                            SB.Append("<td style=\"text-align:left;\"><a href=\"DocumentTemplate_New.aspx?Action=" + EditDocModeAndNotEdit + "&ModeEdit=1&DocDetailID=" + Conversions.ToString(objDocData.TemplateDetailList[iPur].DocDetailID) + "&DocumentID=" + HttpUtility.UrlEncode(hdfDocumentID.Value) + "&DocumentShopID=" + HttpUtility.UrlEncode(hdfDocumentShopID.Value) + "&DocDetailOrdering=" + Conversions.ToString((iPur + 2) * 10) + "-2-" + Conversions.ToString(objDocData.TemplateDetailList[iPur].DocDetailOrdering) + pms_url + "\">" + HttpUtility.HtmlEncode(objDocData.TemplateDetailList[iPur].MaterialCode) + "</a></td>");
                        }
                        else
                        {
                            // In any other status the material code is plain text, HTML-encoded
                            // like every other text value taken from the detail data.
                            SB.Append("<td style=\"text-align:left;\">" + HttpUtility.HtmlEncode(objDocData.TemplateDetailList[iPur].MaterialCode) + "</td>");
                        }

                        SB.Append(" <td style=\"text-align:left;\">" + HttpUtility.HtmlEncode(objDocData.TemplateDetailList[iPur].SupplierMaterialCode) + "</td>");
                        SB.Append(" <td style=\"text-align:left;\">" + HttpUtility.HtmlEncode(objDocData.TemplateDetailList[iPur].MaterialName) + "</td>");
                        // The price layout adds price per unit, a VAT letter and two delivery
                        // costs, so the footer below must span 16 columns for this layout and 11
                        // for the other.
                        if (isUsePrice == (int)enumTemplateUsePriceColumn.enable)
                        {
                                SB.Append("<td style=\"text-align:center;\">" + objDocData.TemplateDetailList[iPur].Amount.ToString(formatObject.MaterialQtyFormat,InvC) + "</td>");
                                SB.Append("<td style=\"text-align:right;\">" + objDocData.TemplateDetailList[iPur].PricePerUnit.ToString(formatObject.CurrencyFormat,InvC) + "</td>");
                                SB.Append("<td style=\"text-align:left;\">" + HttpUtility.HtmlEncode(objDocData.TemplateDetailList[iPur].UnitName) + "</td>");
                                // The VAT type is shown as a single letter; a value matching none
                                // of the three cases appends no cell.
                                switch (objDocData.TemplateDetailList[iPur].MaterialVATType)
                                {
                                    case (int)Material_Data.VATType.NotVattable:
                                        SB.Append("<td style=\"text-align:center;\">N</td>");
                                        break;
                                    case (int)Material_Data.VATType.ExcludeVat:
                                        SB.Append("<td style=\"text-align:center;\">E</td>");
                                        break;
                                    case (int)Material_Data.VATType.Vattable:
                                        SB.Append("<td style=\"text-align:center;\">V</td>");
                                        break;
                                }
                                SB.Append("<td style=\"text-align:center;\">" + objDocData.TemplateDetailList[iPur].DeliveryCost.ToString(formatObject.CurrencyFormat, InvC) + "</td>");
                                SB.Append("<td style=\"text-align:center;\">" + objDocData.TemplateDetailList[iPur].DeliveryCost2.ToString(formatObject.CurrencyFormat, InvC) + "</td>");
                                SB.Append("<td style=\"text-align:center;\"></td>");

                                // The hiding is repeated on every row so the header and edit cells
                                // end up hidden whichever branch the rows took; repeated Style.Add
                                // calls keep a single display:none.
                                thDiscount.Style.Add("display", "none");
                                thTotal.Style.Add("display", "none");
                                tdtxtDiscount.Style.Add("display", "none");
                                tdTotal.Style.Add("display", "none");
                                trNetPrice.Style.Add("display", "none");
                                trDiscount.Style.Add("display", "none");
                                trTotalVAT.Style.Add("display", "none");
                                trSubTotal.Style.Add("display", "none");
                                trGrandTotal.Style.Add("display", "none");
                        }
                        else
                        {
                                // Without price columns a row shows only quantity, unit and an
                                // empty cell before the trailing action cell.
                                SB.Append("<td style=\"text-align:center;\">" + objDocData.TemplateDetailList[iPur].Amount.ToString(formatObject.MaterialQtyFormat,InvC) + "</td>");
                                SB.Append("<td style=\"text-align:left;\">" + HttpUtility.HtmlEncode(objDocData.TemplateDetailList[iPur].UnitName) + "</td>");
                                SB.Append("<td style=\"text-align:center;\"></td>");
                                // This layout also hides the price-per-unit header, which the
                                // edit-row branch above leaves visible.
                                thPricePerUnit.Style.Add("display", "none");
                                thDiscount.Style.Add("display", "none");
                                thVAT.Style.Add("display", "none");
                                thTotal.Style.Add("display", "none");

                                tdPricePerUnit.Style.Add("display", "none");
                                tdtxtDiscount.Style.Add("display", "none");
                                tdddlVAT.Style.Add("display", "none");
                                tdTotal.Style.Add("display", "none");
                                trNetPrice.Style.Add("display", "none");
                                trDiscount.Style.Add("display", "none");
                                trTotalVAT.Style.Add("display", "none");
                                trSubTotal.Style.Add("display", "none");
                                trGrandTotal.Style.Add("display", "none");
                        }
                        SB.Append("<td>");

                        SB.Append("</td>");
                        SB.Append("</tr>");
                    }
                    else
                    {
                        // Rows after the edited one go to SB2 and are rendered read-only: no
                        // checkbox, no link.
                        if (iRecord == 0)
                        {
                            SB2.Append("<tr class=\"row1\"" + bgcolor + ">");
                            iRecord = 1;
                        }
                        else
                        {
                            SB2.Append("<tr class=\"row0\"" + bgcolor + ">");
                            iRecord = 0;
                        }

                        // The row number is still the list index plus one, so numbering runs on
                        // across the edited row that was left out.
                        SB2.Append("<td style=\"text-align:center;\">" + Conversions.ToString(iPur + 1) + "</td>");
                        SB2.Append("<td style=\"text-align:center;\"></td>");
                        SB2.Append("<td style=\"text-align:left;\">" + HttpUtility.HtmlEncode(objDocData.TemplateDetailList[iPur].MaterialCode) + "</td>");
                        SB2.Append(" <td style=\"text-align:left;\">" + HttpUtility.HtmlEncode(objDocData.TemplateDetailList[iPur].SupplierMaterialCode) + "</td>");
                        SB2.Append(" <td style=\"text-align:left;\">" + HttpUtility.HtmlEncode(objDocData.TemplateDetailList[iPur].MaterialName) + "</td>");
                        if (isUsePrice == (int)enumTemplateUsePriceColumn.enable)
                        {
                                SB2.Append("<td style=\"text-align:center;\">" + objDocData.TemplateDetailList[iPur].Amount.ToString(formatObject.MaterialQtyFormat, InvC) + "</td>");
                                SB2.Append("<td style=\"text-align:right;\">" + objDocData.TemplateDetailList[iPur].PricePerUnit.ToString(formatObject.CurrencyFormat,InvC) + "</td>");
                                SB2.Append("<td style=\"text-align:left;\">" + HttpUtility.HtmlEncode(objDocData.TemplateDetailList[iPur].UnitName) + "</td>");
                                switch (objDocData.TemplateDetailList[iPur].MaterialVATType)
                                {
                                    case (int)Material_Data.VATType.NotVattable:
                                        SB2.Append("<td style=\"text-align:center;\">N</td>");
                                        break;
                                    case (int)Material_Data.VATType.ExcludeVat:
                                        SB2.Append("<td style=\"text-align:center;\">E</td>");
                                        break;
                                    case (int)Material_Data.VATType.Vattable:
                                        SB2.Append("<td style=\"text-align:center;\">V</td>");
                                        break;
                                }
                                SB2.Append("<td style=\"text-align:center;\">" + objDocData.TemplateDetailList[iPur].DeliveryCost.ToString(formatObject.CurrencyFormat, InvC) + "</td>");
                                SB2.Append("<td style=\"text-align:center;\">" + objDocData.TemplateDetailList[iPur].DeliveryCost2.ToString(formatObject.CurrencyFormat, InvC) + "</td>");
                                SB2.Append("<td style=\"text-align:center;\"></td>");

                                thDiscount.Style.Add("display", "none");
                                thTotal.Style.Add("display", "none");
                                tdtxtDiscount.Style.Add("display", "none");
                                tdTotal.Style.Add("display", "none");
                                trNetPrice.Style.Add("display", "none");
                                trDiscount.Style.Add("display", "none");
                                trTotalVAT.Style.Add("display", "none");
                                trSubTotal.Style.Add("display", "none");
                                trGrandTotal.Style.Add("display", "none");
                        }
                        else
                        {
                                SB2.Append("<td style=\"text-align:center;\">" + objDocData.TemplateDetailList[iPur].Amount.ToString(formatObject.MaterialQtyFormat,InvC) + "</td>");
                                SB2.Append("<td style=\"text-align:left;\">" + HttpUtility.HtmlEncode(objDocData.TemplateDetailList[iPur].UnitName) + "</td>");
                                SB2.Append("<td style=\"text-align:center;\"></td>");
                                thPricePerUnit.Style.Add("display", "none");
                                thDiscount.Style.Add("display", "none");
                                thVAT.Style.Add("display", "none");
                                thTotal.Style.Add("display", "none");

                                tdPricePerUnit.Style.Add("display", "none");
                                tdtxtDiscount.Style.Add("display", "none");
                                tdddlVAT.Style.Add("display", "none");
                                tdTotal.Style.Add("display", "none");
                                trNetPrice.Style.Add("display", "none");
                                trDiscount.Style.Add("display", "none");
                                trTotalVAT.Style.Add("display", "none");
                                trSubTotal.Style.Add("display", "none");
                                trGrandTotal.Style.Add("display", "none");
                        }

                        SB2.Append("<td>");
                        SB2.Append("</td>");
                        SB2.Append("</tr>");
                    }
                }
            }
            else
            {
                // With no detail rows the loop never runs, so the column hiding is done here to
                // keep the header matching the chosen layout.
                if (isUsePrice == (int)enumTemplateUsePriceColumn.enable)
                {
                        thDiscount.Style.Add("display", "none");
                        thTotal.Style.Add("display", "none");
                        tdtxtDiscount.Style.Add("display", "none");
                        tdTotal.Style.Add("display", "none");
                        trNetPrice.Style.Add("display", "none");
                        trDiscount.Style.Add("display", "none");
                        trTotalVAT.Style.Add("display", "none");
                        trSubTotal.Style.Add("display", "none");
                        trGrandTotal.Style.Add("display", "none");
                }
                else
                {
                        thPricePerUnit.Style.Add("display", "none");
                        thDiscount.Style.Add("display", "none");
                        thVAT.Style.Add("display", "none");
                        thTotal.Style.Add("display", "none");

                        tdPricePerUnit.Style.Add("display", "none");
                        tdtxtDiscount.Style.Add("display", "none");
                        tdddlVAT.Style.Add("display", "none");
                        tdTotal.Style.Add("display", "none");
                        trNetPrice.Style.Add("display", "none");
                        trDiscount.Style.Add("display", "none");
                        trTotalVAT.Style.Add("display", "none");
                        trSubTotal.Style.Add("display", "none");
                        trGrandTotal.Style.Add("display", "none");
                }
            }


            // Assigned after the loop, so both literals hold every row that was built; the row
            // being edited appears in neither.
            tr1.Text = SB.ToString();
            tr2.Text = SB2.ToString();
            // Document totals are filled in only for approved templates or any status ranked above
            // approved; otherwise the summary labels keep their existing text.
            if (objDocData.TemplateStatus >= (int)Document_Data.Status.Approved)
            {
                lbSubTotal.Text = objDocData.DocSummary.SubTotal.ToString(formatObject.CurrencyFormat,InvC);
                lbDiscount.Text = objDocData.DocSummary.Discount.ToString(formatObject.CurrencyFormat,InvC);
                lbNetPrice.Text = objDocData.DocSummary.NetPrice.ToString(formatObject.CurrencyFormat,InvC);
                lbTotalVAT.Text = objDocData.DocSummary.TotalVAT.ToString(formatObject.CurrencyFormat,InvC);
                lbGrandTotal.Text = objDocData.DocSummary.GrandTotal.ToString(formatObject.CurrencyFormat,InvC);
            }


            //////////////////////////////
            ////////// footer ////////////
            //////////////////////////////
            SB3 = new StringBuilder();
            SB3.Append("<tfoot>");
            SB3.Append("<tr style=\"height:25px;\">");
            // The footer cell spans the whole table: 16 columns in the price layout, 11 without
            // it, matching the cells built for each row.
            if (isUsePrice == (int)enumTemplateUsePriceColumn.enable)
            {
                    SB3.Append("<td colspan=\"16\">");
            }
            else
            {
                    SB3.Append("<td colspan=\"11\">");
            }

            SB3.Append("<div class=\"pagination\">");

            // Each staff line appears only when its ID is above 0, so a template that was never
            // updated or cancelled shows only "Created by".
            if ((objDocData.InsertStaffID > 0))
            {
                SB3.Append("<span style=\"font-weight : bold;\">Created by: </span><span>" + StaffInfo(objDocData.InsertStaffID) + "</span> &nbsp;&nbsp;");
            }
            if ((objDocData.UpdateStaffID > 0))
            {
                SB3.Append("<span style=\"font-weight : bold;\">Updated by: </span><span>" + StaffInfo(objDocData.UpdateStaffID) + "</span> &nbsp;&nbsp;");
            }
            if ((objDocData.CancelStaffID > 0))
            {
                SB3.Append("<span style=\"font-weight : bold;\">Cancel by: </span><span>" + StaffInfo(objDocData.CancelStaffID) + "</span> &nbsp;&nbsp;");
            }

            SB3.Append("</div>");
            SB3.Append("</td>");
            SB3.Append("</tr>");
            SB3.Append("</tfoot>");


            // The edit row is shown only when a stored detail row was matched above; a newly
            // picked material is loaded into its fields without showing it here.
            if (Status == false)
            {
                trEdit.Style.Add("display", "none");
            }
            else
            {
                trEdit.Style.Add("display", "");
            }

            ft.Text = SB3.ToString();

            /////////////////////////////////////////
            /// key Argrument
            /////////////////////////////////////////
            if (Status)
            {
                // In the read-only edit mode, the position list is set back to the row's own slot
                // value passed in the link, in place of the "end" default chosen earlier.
                if (Conversions.ToDouble(Request.QueryString["action"]) == EditDocModeAndNotEdit)
                {
                    ddlorder.SelectedValue = Request.QueryString["DocDetailOrdering"];
                }
                // The material is looked up again by code to get its current name and MaterialID;
                // if nothing is found, the edit fields are left as they are and only focus is
                // moved.
                List<ListMaterialDetail_Data> material_list = SearchMaterialByCodeAndName(docData, MaterialCode, ref resultText);
                if (material_list.Count > 0)
                {
                    btnSaveMaterial.Disabled = false;
                    txtCode.Text = MaterialCode;
                    txtAmount.Text = Amount.ToString(formatObject.MaterialQtyFormat,InvC);
                    lbMaterialName.Text = material_list[0].MaterialName;
                    lbSupplierCode.Text = SupplierMaterialCode;
                    lbMaterialName.ForeColor = System.Drawing.Color.Black;
                    txtDiscount.Text = Discount.ToString(formatObject.CurrencyFormat,InvC);

                    ///// Render ///
                    UnitName(docData, FocusControl.Price, DocDetailID, material_list[0].MaterialID, SearchUnitID, Conversions.ToInteger(Request.QueryString["DocumentShopID"]));

                    //// -- End -- ///


                    txtDiscount.Text = Discount.ToString(formatObject.CurrencyFormat,InvC);
                    // The VAT list, ordering and delivery costs come from the stored row, not from
                    // the looked-up material.
                    ddlVAT.SelectedValue = Conversions.ToString(SearchMaterialType);
                    txtOrder.Text = Conversions.ToString(EditOrdering);
                    txtDeliveryCost.Text = Conversions.ToString(deliveryCost);
                    txtDeliveryCost2.Text = Conversions.ToString(deliveryCost2);

                    // When the postback came from the amount, price, discount or VAT field, the
                    // price the user typed is kept (if numeric) and the total is recomputed from
                    // it; on any other trigger the stored price is written back into the field.
                    switch (actionBy)
                    {
                        case FocusControl.Amount:
                        case FocusControl.Price:
                        case FocusControl.Discount:
                        case FocusControl.VAT:
                            if (Versioned.IsNumeric(txtPricePerUnit.Text))
                            {
                                PricePerUnit = Conversions.ToDecimal(txtPricePerUnit.Text);
                            }
                            // Amount, Discount and the VAT type still come from the stored row
                            // here, so only the price reflects what was typed.
                            TotalPricePerUnit = objInv.CalculateMaterialTotalPrice(Amount, PricePerUnit, Discount, isDiscount, SearchMaterialType);
                            break;
                        default:
                            txtPricePerUnit.Text = Conversions.ToString(PricePerUnit);
                            TotalPricePerUnit = objInv.CalculateMaterialTotalPrice(Amount, PricePerUnit, Discount, isDiscount, SearchMaterialType);
                            break;
                    }


                    // The line total is shown in the currency format, for example a computed
                    // 1234.5 is shown with the format's decimal places.
                    lbTotal.Text = TotalPricePerUnit.ToString(formatObject.CurrencyFormat,InvC);
                }

                // Moves focus one step along the edit row: amount to price, price to discount,
                // discount to the discount-mode list, that to VAT, and VAT to Save in either edit
                // mode; unit goes to discount.
                switch (actionBy)
                {
                    case FocusControl.Amount:
                        txtPricePerUnit.Focus();
                        break;
                    case FocusControl.Price:
                        txtDiscount.Focus();
                        break;
                    case FocusControl.Discount:
                        ddlDiscount.Focus();
                        break;
                    case FocusControl.isDiscount:
                        ddlVAT.Focus();
                        break;
                    case FocusControl.VAT:
                        if (Request.QueryString["Action"] != null)
                        {
                            if (Conversions.ToDouble(Request.QueryString["Action"]) == EditDocMode)
                            {
                                btnSaveMaterial.Focus();
                            }
                            else if (Conversions.ToDouble(Request.QueryString["Action"]) == EditDocModeAndNotEdit)
                            {
                                btnSaveMaterial.Focus();
                            }
                        }
                        break;
                    case FocusControl.Unit:
                        txtDiscount.Focus();
                        break;
                }

            }
            else if (Request.QueryString["selMaterial"] != null & actionBy == FocusControl.Initail)
            {
                // A material chosen in the popup arrives as MaterialCode in the query string and
                // is loaded as a new line: default add amount, zero discount and the material's
                // own tax type.
                List<ListMaterialDetail_Data> material_list = SearchMaterialByCodeAndName(docData, Request.QueryString["MaterialCode"], ref resultText);
                if (material_list.Count > 0)
                {
                    btnSaveMaterial.Disabled = false;
                    txtCode.Text = Request.QueryString["MaterialCode"];
                    lbMaterialName.Text = material_list[0].MaterialName;
                    lbSupplierCode.Text = SupplierMaterialCode;
                    lbMaterialName.ForeColor = System.Drawing.Color.Black;
                    // Starts the quantity at the material's AddAmount in the quantity format.
                    txtAmount.Text = material_list[0].AddAmount.ToString(formatObject.MaterialQtyFormat,InvC);
                    txtDiscount.Text = Zero.ToString(formatObject.CurrencyFormat,InvC);
                    ddlVAT.SelectedValue = Conversions.ToString(material_list[0].MaterialTaxType);

                    ///// For Unit Name ///
                    UnitName(docData, FocusControl.Code, DocDetailID, material_list[0].MaterialID, -1, Conversions.ToInteger(Request.QueryString["DocumentShopID"]));
                    //// -- End -- ///

                    txtOrder.Text = Zero.ToString(formatObject.QtyFormat,InvC);
                    // The fields are read back after UnitName has run, so the price used is
                    // whatever the price field holds at that point; non-numeric text leaves the
                    // variable at 0.
                    if (Versioned.IsNumeric(txtAmount.Text))
                    {
                        Amount = Conversions.ToDecimal(txtAmount.Text);
                    }
                    if (Versioned.IsNumeric(txtPricePerUnit.Text))
                    {
                        PricePerUnit = Conversions.ToDecimal(txtPricePerUnit.Text);
                    }
                    if (Versioned.IsNumeric(txtDiscount.Text))
                    {
                        Discount = Conversions.ToDecimal(txtDiscount.Text);
                    }
                    // The VAT type comes from the dropdown just set from the material, not from a
                    // stored detail row.
                    TotalPricePerUnit = objInv.CalculateMaterialTotalPrice(Amount, PricePerUnit, Discount, isDiscount, Conversions.ToInteger(ddlVAT.SelectedValue));
                    lbTotal.Text = TotalPricePerUnit.ToString(formatObject.CurrencyFormat,InvC);
                }
                else
                {
                    // An unknown code disables Save, marks the name "No Data" in red, zeroes the
                    // fields and puts focus back on the code box so it can be typed again.
                    btnSaveMaterial.Disabled = true;
                    lbMaterialName.Text = "No Data";
                    lbMaterialName.ForeColor = System.Drawing.Color.Red;
                    txtAmount.Text = Zero.ToString(formatObject.MaterialQtyFormat,InvC);
                    txtCode.Focus();
                    txtDiscount.Text = Zero.ToString(formatObject.CurrencyFormat,InvC);
                    ///// For Unit Name ///
                    UnitName(docData, FocusControl.Code, -1, 0, -1, Conversions.ToInteger(Request.QueryString["DocumentShopID"]));
                    //// -- End -- ///

                    lbTotal.Text = "";
                    txtDiscount.Text = Zero.ToString(formatObject.CurrencyFormat,InvC);
                    txtPricePerUnit.Text = Zero.ToString(formatObject.CurrencyFormat,InvC);
                    txtOrder.Text = Zero.ToString(formatObject.QtyFormat,InvC);
                }

                // Runs for both found and not-found materials, after the fields above are set.
                GetDefaultVAT();
            }
            else
            {
                // With no row in edit and no newly picked material, only the focus step is
                // applied, using the same order as the edit branch.
                switch (actionBy)
                {
                    case FocusControl.Amount:
                        txtPricePerUnit.Focus();
                        break;
                    case FocusControl.Price:
                        txtDiscount.Focus();
                        break;
                    case FocusControl.Discount:
                        ddlDiscount.Focus();
                        break;
                    case FocusControl.isDiscount:
                        ddlVAT.Focus();
                        break;
                    case FocusControl.VAT:
                        if (Request.QueryString["Action"] != null)
                        {
                            if (Conversions.ToDouble(Request.QueryString["Action"]) == EditDocMode)
                            {
                                btnSaveMaterial.Focus();
                            }
                            else if (Conversions.ToDouble(Request.QueryString["Action"]) == EditDocModeAndNotEdit)
                            {
                                btnSaveMaterial.Focus();
                            }
                        }
                        break;
                    case FocusControl.Unit:
                        txtDiscount.Focus();
                        break;
                }

            }

        }
}
