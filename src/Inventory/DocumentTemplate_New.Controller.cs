/*
 * Drives the document template entry page. Nearly every action first reloads the template into the
 * shared docData field through LoadNewDocument, using the DocumentShopID, DocumentID,
 * OldDocumentShopID and OldDocumentID query-string values, then passes docData by ref to an objInv
 * Template_ call that changes it. DisableButton turns the template's status into button and input
 * states. The material lookup methods fill the name label, the amount box and, through UnitName,
 * the unit list. Calls that touch the template are skipped with msgCheckHQ when checkConHQ is
 * false, the current template's IDs go into hidden fields for the next postback, and both
 * connections are closed when the page unloads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Microsoft.VisualBasic;
using MySql.Data.MySqlClient;
using POSMySQL.POSControl;
using ClsWebInventory;
using POSInventoryPOROModule;
using System.Drawing;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

public partial class Inventory_DocumentTemplate_New : System.Web.UI.Page
{
    /// <summary>
    /// Every call first rewires the confirm prompts, then sets controls by docData.TemplateStatus.
    /// A status that matches no case leaves every control as the markup or an earlier call left it,
    /// and each case sets only the controls it names.
    /// </summary>
    public void DisableButton(DocumentTemplate_Data docData)
    {
        // Each onclick returns false when the browser confirm is declined, which stops the
        // postback; the msg field text is placed inside a single-quoted script string.
        btnSave.Attributes["onclick"] = "if (! confirm('" + msgSave + "')) return false;";
        btnAppove.Attributes["onclick"] = "if (! confirm('" + msgApprove + "')) return false;";
        btnCancelDocment.Attributes["onclick"] = "if (! confirm('" + msgCancel + "')) return false;";
        btnDelete.Attributes["onclick"] = "if (! confirm('" + msgDelete + "')) return false;";
        // Unlike the other prompts, the upload prompt is a fixed literal rather than one of the
        // msg fields.
        btnUpload.Attributes["onclick"] = "if (! confirm('คุณต้องการ Import File Supplier Material นี้ใช่หรือไม่.')) return false;";

        switch (docData.TemplateStatus)
        {
            // For a template not yet created, only create and search are on. The header text boxes
            // stay editable, and the vendor, date range and VAT type inputs stay locked.
            case (int)DocumentTemplate_Data.Status.New: //Create
                {
                    btnCreateDocument.Disabled = false;
                    btnSeachDocument.Disabled = false;
                    btnSave.Disabled = true;
                    btnAppove.Disabled = true;
                    btnCancelDocment.Disabled = true;
                    btnPrint.Disabled = true;
                    btnApplyToShop.Disabled = true;
                    this.txtTemplateCode.ReadOnly = false;
                    this.txtTemplateName.ReadOnly = false;
                    this.txtNote.ReadOnly = false;
                    btnBackToDocument.Style.Add("display", "none");
                    btnUpload.Disabled = true;
                    btnSearchVendor.Style.Add("display", "none");
                    FileUpload1.Style.Add("display", "none");
                    this.ddlVendorGroup.Enabled = false;
                    ddlVendor.Enabled = false;
                    RdoFromDate_DdlDay.Enabled = false;
                    RdoFromDate_DdlMonth.Enabled = false;
                    RdoFromDate_DdlYear.Enabled = false;
                    RdoToDate_DdlDay.Enabled = false;
                    RdoToDate_DdlMonth.Enabled = false;
                    RdoToDate_DdlYear.Enabled = false;
                    ddlvendorvattype.Enabled = false;
                }
                break;
            // -1 gets the same layout as New, except that btnCreateDocument follows the staff's PO
            // permission from objInv.
            case -1: //Save edit 
                {
                    if (objInv.StaffCanPODocument)
                    {
                        btnCreateDocument.Disabled = false;
                    }
                    else
                    {
                        btnCreateDocument.Disabled = true;
                    }
                    
                    btnSeachDocument.Disabled = false;
                    btnSave.Disabled = true;
                    btnAppove.Disabled = true;
                    btnCancelDocment.Disabled = true;
                    btnPrint.Disabled = true;
                    btnApplyToShop.Disabled = true;
                    this.txtTemplateCode.ReadOnly = false;
                    this.txtTemplateName.ReadOnly = false;
                    this.txtNote.ReadOnly = false;
                    btnBackToDocument.Style.Add("display", "none");
                    btnUpload.Disabled = true;
                    btnSearchVendor.Style.Add("display", "none");
                    FileUpload1.Style.Add("display", "none");
                    this.ddlVendorGroup.Enabled = false;
                    ddlVendor.Enabled = false;
                    RdoFromDate_DdlDay.Enabled = false;
                    RdoFromDate_DdlMonth.Enabled = false;
                    RdoFromDate_DdlYear.Enabled = false;
                    RdoToDate_DdlDay.Enabled = false;
                    RdoToDate_DdlMonth.Enabled = false;
                    RdoToDate_DdlYear.Enabled = false;
                    ddlvendorvattype.Enabled = false;
                }
                break;
            // A saved template can be saved again and applied to shop, approve and cancel follow
            // the staff's permissions, and print stays off. The create button is hidden rather
            // than disabled, and the text boxes and dropdowns are not touched in this case.
            case (int)DocumentTemplate_Data.Status.Saved: //Save 
                {
                    btnCreateDocument.Style.Add("display", "none");
                    btnSeachDocument.Disabled = false;
                    btnBackToDocument.Style.Add("display", "");
                    btnSave.Disabled = false;
                    if (objInv.StaffCanApproveDocument)
                    {
                        btnAppove.Disabled = false;
                    }
                    else
                    {
                        btnAppove.Disabled = true;
                    }
                    
                    if (objInv.StaffCanCancelDocument)
                    {
                        btnCancelDocment.Disabled = false;
                    }
                    else
                    {
                        btnCancelDocment.Disabled = true;
                    }
                    
                    btnPrint.Disabled = true;
                    btnApplyToShop.Disabled = false;
                }
                break;
            // Approved and the statuses 3, 4 and 99 share one layout: create, search and print are
            // on, save, approve, cancel and apply to shop are off, and the header text boxes are
            // set editable.
            case (int)Document_Data.Status.Approved://Approve
            case 3://Create Document Change Status
            case 4:
            case 99: //Create Form ด้วย Excel
                {
                    btnCreateDocument.Disabled = false;
                    btnSeachDocument.Disabled = false;
                    btnBackToDocument.Disabled = false;
                    btnSave.Disabled = true;
                    btnAppove.Disabled = true;
                    btnCancelDocment.Disabled = true;
                    btnPrint.Disabled = false;
                    btnApplyToShop.Disabled = true;
                    this.txtTemplateCode.ReadOnly = false;
                    this.txtTemplateName.ReadOnly = false;
                    this.txtNote.ReadOnly = false;
                }
                break;
        }
    
    }

    /// <param name="selUnitID">If have input it won't search the default other why search in DB.</param>
    public void UnitName(DocumentTemplate_Data docData, FocusControl actionby, int editDocDetailID, int materialID, int selUnitID, int ShopID)
    {
        // Refills ddlUnit with the material's large units for the shop and picks one. When
        // selUnitID is above -1 it picks the unit with that ID, otherwise the unit flagged
        // IsDefault, and if several match, the last one in the list wins. The picked unit's
        // DefaultPrice goes into txtPricePerUnit, and the IDs go into the hidden fields read back
        // on postback.
        List<MaterialUnitForDocDetail_Data> objListUnitName = new List<MaterialUnitForDocDetail_Data>();
        decimal defaultPricePerUnit;
      
        int defaultUnitID=0;
        string resultText = "";
        defaultPricePerUnit = 0;

        // Clearing first keeps the previous material's units out of the list before it is rebuilt.
        this.ddlUnit.Items.Clear();

        // List data of Unit
        objListUnitName = objInv.GetMaterialUnitNameForAddUpdateDocDetail(docData, editDocDetailID, materialID,false,ShopID);
        if (objListUnitName.Count > 0)
        {
            for (int i = 0; i <= objListUnitName.Count - 1; i++)
            {

                ListItem objItem = new ListItem();

                objItem.Text = objListUnitName[i].UnitLargeName;
                objItem.Value = objListUnitName[i].UnitLargeID.ToString();
                this.ddlUnit.Items.Add(objItem);

                // Selected Default Unit
                if (selUnitID > -1)
                {
                    // An explicit selUnitID replaces IsDefault entirely. Example: units 5 and 7
                    // with 7 flagged default and selUnitID 9 picks nothing, so defaultUnitID stays
                    // 0.
                    if (objListUnitName[i].UnitLargeID == selUnitID)
                    {
                        defaultUnitID = objListUnitName[i].UnitLargeID;
                        defaultPricePerUnit = objListUnitName[i].DefaultPrice;
                    }

                }
                else if (objListUnitName[i].IsDefault)
                {
                    defaultUnitID = objListUnitName[i].UnitLargeID;
                    defaultPricePerUnit = objListUnitName[i].DefaultPrice;
                }


            }//end For

        }
        else
        {
            // With no units the list holds one placeholder valued -1, which later parses of
            // ddlUnit.SelectedValue read as no unit.
            this.ddlUnit.Items.Insert(0, "--");
            this.ddlUnit.Items[0].Value = "-1";
        }//end If

        // Select Unit and Set to Textbox
        if (defaultUnitID > 0)
        {
            // The selection and price change only for a positive unit ID. When none was picked,
            // txtPricePerUnit keeps its earlier text and hdfMaterialUnitID below is written as 0.
            this.ddlUnit.SelectedValue = Convert.ToString(defaultUnitID);
            // The price is formatted with CurrencyFormat and InvC, so 1500 shows with two decimals
            // and the group separator InvC supplies.
            this.txtPricePerUnit.Text = defaultPricePerUnit.ToString(formatObject.CurrencyFormat, InvC);
        }//end If

        // If Change Search Item and textbox must be reset data !!!!
        if (actionby == FocusControl.Unit)
        {
            if (defaultPricePerUnit > 0)
            {
                this.txtPricePerUnit.Text = defaultPricePerUnit.ToString(formatObject.CurrencyFormat, InvC);
            }

        }//end If

        // These hidden fields carry the current material, unit and detail-row IDs across
        // postbacks; callers in this class pass -1 as editDocDetailID.
        this.hdfMaterialID.Value = Convert.ToString(materialID);
        this.hdfMaterialUnitID.Value = Convert.ToString(defaultUnitID);
        this.hdfDocDetailID.Value = Convert.ToString(editDocDetailID);

    }

    /// <summary>
    /// Runs the first lookup for a request. It reloads the template and sets the buttons, then
    /// either shows the existing report when the query string has ModeEdit on the initial call, or
    /// looks up the code in txtCode and seeds the amount and unit from that material's add
    /// settings.
    /// </summary>
    public void InitailMaterialInControl(FocusControl actionBy)
    {

        decimal Amount;

        List<ListMaterialDetail_Data> objMatList = new List<ListMaterialDetail_Data>();
        string resultText = "";

        Amount = 0;

        // The template is reloaded from the four query-string IDs on every call; a missing ID
        // converts to 0, because Convert.ToInt32 of a null string is 0.
        if (LoadNewDocument(Convert.ToInt32(Request.QueryString["DocumentShopID"]),
                            Convert.ToInt32(Request.QueryString["DocumentID"]),
                            Convert.ToInt32(Request.QueryString["OldDocumentShopID"]),
                            Convert.ToInt32(Request.QueryString["OldDocumentID"]),
                            ref resultText)
   )
        {
            // Buttons are set from the freshly loaded status before the report or the lookup runs.
            DisableButton(docData);


            if (Request.QueryString["ModeEdit"] != null && actionBy == FocusControl.Initail)
            {
                ShowReport(docData, FocusControl.Initail);
            }
            else
            {
                // When the code matches several materials, only the first one is used.
                objMatList = SearchMaterialByCodeAndName(docData, txtCode.Text, ref resultText);

                if (objMatList.Count > 0)
                {
                    this.btnSaveMaterial.Disabled = false;
                    this.lbMaterialName.Text = objMatList[0].MaterialName;
                    this.lbMaterialName.ForeColor = Color.Black;
                    // The amount box is seeded from the material's AddAmount in MaterialQtyFormat,
                    // so 2.5 shows as 2.50.
                    this.txtAmount.Text = objMatList[0].AddAmount.ToString(formatObject.MaterialQtyFormat, InvC);


                    // Getting default Unit from Setting in first Time !!!!
                    // But Setting data UnitID default in dropdownlist begin -1 particular label "--" !!!!

                    // FocusControl สำหรับเช็คตอนแรกว่าเป็น Timeแรกหรือเปล่า ?? Time แรก txtAmount จะได้ค่าที่ชัดเจน ??

                    // Search and Bind Data Unit
                    int defaultUnitID = -1;
                    try
                    {
                        // The material's own AddUnitLargeID wins when it is positive; otherwise
                        // the unit already selected in ddlUnit is kept. If that value does not
                        // parse, defaultUnitID stays -1 and UnitName falls back to the IsDefault
                        // unit.
                        if (objMatList[0].AddUnitLargeID > 0)
                        {
                            defaultUnitID = objMatList[0].AddUnitLargeID;
                        }
                        else
                        {
                            defaultUnitID = int.Parse(ddlUnit.SelectedValue);
                        }
                    }
                    catch (Exception ex)
                    {

                    }
                    UnitName(docData, FocusControl.Code, -1, objMatList[0].MaterialID, defaultUnitID, Convert.ToInt32(Request.QueryString["DocumentShopID"]));

                    if (Information.IsNumeric(txtAmount.Text))
                    {
                        Amount = Convert.ToDecimal(txtAmount.Text);
                    }

                }
                else
                {
                    this.btnSaveMaterial.Disabled = true;
                    this.lbMaterialName.Text = "No Data";
                    this.lbMaterialName.ForeColor = Color.Red;
                    // With no match the amount is reset to zero in CurrencyFormat, and UnitName
                    // runs for material 0 with selUnitID -1, which rebuilds the unit list.
                    this.txtAmount.Text = Zero.ToString(formatObject.CurrencyFormat, InvC);
                    this.txtCode.Focus();
                    UnitName(docData, FocusControl.Code, -1, 0, -1, Convert.ToInt32(Request.QueryString["DocumentShopID"]));
                }
            }
        }
        else
        {
            // When the template cannot be loaded, the message is shown and the buttons and report
            // are still drawn from whatever docData holds.
            msgResponse.Text = resultText;
            DisableButton(docData);
            ShowReport(docData, FocusControl.Initail);
        }

    }

    /// <summary>
    /// For search material code to bind to textbox
    /// </summary>
    public void SetMaterialInControl(FocusControl focusControls, string materialCode, bool updateRows)
    {
        // Used on later postbacks. With updateRows false the code comes from txtCode, and with
        // true it comes from materialCode. Unlike InitailMaterialInControl, the typed amount is
        // kept, and the currently selected unit is passed to UnitName so it stays selected when
        // the new material also has that unit.
        decimal Amount;
        string SearchCode;
        List<ListMaterialDetail_Data> objMatList = new List<ListMaterialDetail_Data>();
        string resultText = "";
        
        SearchCode = "";
        Amount = 0;

             if (!updateRows)
        {
            SearchCode = txtCode.Text;
        }
        else
        {
            SearchCode = materialCode;
        }

        // A non-numeric amount leaves Amount at 0, which is written back on a match, so the text
        // abc becomes 0.00.
        if (Information.IsNumeric(txtAmount.Text))
        {
            Amount = Convert.ToDecimal(txtAmount.Text);
        }


        if (LoadNewDocument(Convert.ToInt32(Request.QueryString["DocumentShopID"]),
                            Convert.ToInt32(Request.QueryString["DocumentID"]),
                            Convert.ToInt32(Request.QueryString["OldDocumentShopID"]),
                            Convert.ToInt32(Request.QueryString["OldDocumentID"]),
                            ref resultText)
  )
        {
            DisableButton(docData);

            // With ModeEdit in the query string, every trigger only redraws the report and the
            // material lookup is skipped.
            if (Request.QueryString["ModeEdit"] != null)
            {
                ShowReport(docData, focusControls);
            }
            else
            {

                objMatList = SearchMaterialByCodeAndName(docData, SearchCode, ref resultText);

                if (objMatList.Count > 0)
                {
                    this.btnSaveMaterial.Disabled = false;
                    this.lbMaterialName.Text = objMatList[0].MaterialName;
                    this.lbMaterialName.ForeColor = Color.Black;
                    this.txtAmount.Text = Amount.ToString(formatObject.MaterialQtyFormat, InvC);
                    // The selected unit is passed as selUnitID; the placeholder value -1 makes
                    // UnitName choose by IsDefault instead.
                    UnitName(docData, focusControls, -1, objMatList[0].MaterialID, Convert.ToInt32(ddlUnit.SelectedValue), Convert.ToInt32(Request.QueryString["DocumentShopID"]));

                    if (Information.IsNumeric(txtAmount.Text))
                    {
                        Amount = Convert.ToDecimal(txtAmount.Text);
                    }

                }
                else
                {
                    this.btnSaveMaterial.Disabled = true;
                    this.lbMaterialName.Text = "No Data";
                    this.lbMaterialName.ForeColor = Color.Red;
                    this.txtAmount.Text = Zero.ToString(formatObject.MaterialQtyFormat, InvC);
                    UnitName(docData, focusControls, -1, 0, Convert.ToInt32(ddlUnit.SelectedValue), Convert.ToInt32(Request.QueryString["DocumentShopID"]));
                }

                // Focus moves forward through the entry row: after the amount it goes to the unit
                // list, and after the unit to the save button. Other triggers leave focus where it
                // is.
                switch (focusControls)
                {
                    case FocusControl.Amount:
                        {
                            ddlUnit.Focus();
                        }
                        break;

                    case FocusControl.Unit:
                        {
                            btnSaveMaterial.Focus();
                        }
                        break;
                }
            }
        }
        else
        {
            msgResponse.Text = resultText;
            DisableButton(docData);
            ShowReport(docData, FocusControl.Initail);
        }
    }

    /// <summary>
    /// This overload adds a detail row in the transfer-request shape, without price fields. Both
    /// add overloads reload docData first, so the row goes onto the template the query string
    /// names, and false means either the reload or the add failed, with resultText set by that
    /// step.
    /// </summary>
    public bool AddMaterialInDocDetial(int materialId, decimal Qty, int UnitId,
                                    int materialOrdering, ref string resultText)
    {

        if (LoadNewDocument(Convert.ToInt32(Request.QueryString["DocumentShopID"]),
                            Convert.ToInt32(Request.QueryString["DocumentID"]),
                            Convert.ToInt32(Request.QueryString["OldDocumentShopID"]),
                            Convert.ToInt32(Request.QueryString["OldDocumentID"]),
                            ref resultText))
        {
            if (!objInv.Template_AddDocDetailForTransferRequest(ref docData, materialId, Qty,
                                                      UnitId, materialOrdering, ref resultText))
            {
                return false;
            }
            else
            {
                return true;
            }
            
        }
        else
        {
            return false;
        }

    }

    /// <summary>
    /// This overload adds a detail row in the RO-document shape, with price, discount amount and
    /// percent, VAT type, two delivery costs and five numeric and five text extension values. An
    /// empty string goes in the slot after materialOrdering.
    /// </summary>
    public bool AddMaterialInDocDetial(int materialId, decimal Qty, decimal pricePerUnit, decimal discountAmount, decimal discountPercent, int vatType,
                                    int UnitId, int materialOrdering, decimal deliveryCost, decimal deliveryCost2,
                                    decimal extValue1, decimal extValue2, decimal extValue3, decimal extValue4, decimal extValue5,
                                    string extText1, string extText2, string extText3, string extText4, string extText5, ref string resultText)
    {

        if (LoadNewDocument(Convert.ToInt32(Request.QueryString["DocumentShopID"]),
                            Convert.ToInt32(Request.QueryString["DocumentID"]),
                            Convert.ToInt32(Request.QueryString["OldDocumentShopID"]),
                            Convert.ToInt32(Request.QueryString["OldDocumentID"]),
                            ref resultText))
        {
            if (!objInv.Template_AddDocDetailForRODocument(ref docData, materialId, Qty,
                                                      UnitId, pricePerUnit, discountAmount, discountPercent, vatType,
                                                      materialOrdering, "", deliveryCost, deliveryCost2, extValue1, extValue2, extValue3, extValue4, extValue5,
                                                      extText1, extText2, extText3, extText4, extText5, ref resultText))
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        else
        {
            return false;
        }

    }

    /// <summary>
    /// The update overloads match the add overloads but change the row that indexList identifies
    /// within the reloaded docData.
    /// </summary>
    public bool UpdateMaterialInDocDetial(int indexList, int materialId, decimal Qty,
                                     int UnitId, int materialOrdering, ref string resultText)
    {
        if (LoadNewDocument(Convert.ToInt32(Request.QueryString["DocumentShopID"]),
                            Convert.ToInt32(Request.QueryString["DocumentID"]),
                            Convert.ToInt32(Request.QueryString["OldDocumentShopID"]),
                            Convert.ToInt32(Request.QueryString["OldDocumentID"]),
                            ref resultText))
        {
            if (!objInv.Template_UpdateDocDetailForTransferRequest(ref docData, indexList, materialId, Qty,
                                                      UnitId, materialOrdering, ref resultText))
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// This is the priced counterpart of the update above, with the same argument order as the
    /// priced add and the same empty string after materialOrdering.
    /// </summary>
    public bool UpdateMaterialInDocDetial(int indexList, int materialId, decimal Qty,  decimal pricePerUnit, decimal discountAmount, decimal discountPercent, int vatType,
                                     int UnitId, int materialOrdering, decimal deliveryCost, decimal deliveryCost2,
                                    decimal extValue1, decimal extValue2, decimal extValue3, decimal extValue4, decimal extValue5,
                                    string extText1, string extText2, string extText3, string extText4, string extText5, ref string resultText)
    {
        if (LoadNewDocument(Convert.ToInt32(Request.QueryString["DocumentShopID"]),
                            Convert.ToInt32(Request.QueryString["DocumentID"]),
                            Convert.ToInt32(Request.QueryString["OldDocumentShopID"]),
                            Convert.ToInt32(Request.QueryString["OldDocumentID"]),
                            ref resultText))
        {
            if (!objInv.Template_UpdateDocDetailForRODocument(ref docData, indexList, materialId, Qty,
                                                      UnitId, pricePerUnit, discountAmount, discountPercent, vatType,
                                                      materialOrdering, "", deliveryCost, deliveryCost2, extValue1, extValue2, extValue3, extValue4, extValue5,
                                                      extText1, extText2, extText3, extText4, extText5, ref resultText))
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Removes every detail whose ID is in docDetailId in one call. It returns true only when both
    /// the reload and the delete succeed.
    /// </summary>
    public bool DeleteMaterialInDocDetail(int[] docDetailId, ref string resultText)
    {
        if (LoadNewDocument(Convert.ToInt32(Request.QueryString["DocumentShopID"]),
                            Convert.ToInt32(Request.QueryString["DocumentID"]),
                            Convert.ToInt32(Request.QueryString["OldDocumentShopID"]),
                            Convert.ToInt32(Request.QueryString["OldDocumentID"]),
                            ref resultText))
        {
            if (objInv.Template_DeleteTemplateDocDetail(docDetailId, ref docData, ref resultText))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// The list starts empty, so a failed lookup returns no rows and reports only through
    /// resultText; callers test Count rather than a flag.
    /// </summary>
    public List<ListMaterialDetail_Data> SearchMaterialByCodeAndName(POSInventoryPOROModule.DocumentTemplate_Data docData, string searchCode, ref string resultText)
    {
        List<ListMaterialDetail_Data> objMatList = new List<ListMaterialDetail_Data>();

        objInv.Material_GetMaterialByCode(searchCode, docData, ref objMatList, ref resultText);

        return objMatList;

    }

    /// <summary>
    /// Joins the first and last names with two spaces. An unknown staff ID gives an empty string,
    /// and the lookup message is not passed on.
    /// </summary>
    public string StaffInfo(int staffId)
    {

        string resultText = "";
        Staff_Data objStaffData = new Staff_Data();
        string strName;

        if (Staffs.StaffInfo(objDB,objCnn,staffId,ref objStaffData , ref resultText))
        {
            strName = objStaffData.StaffFirstName + "  " + objStaffData.StaffLastName;
        }
        else
        {
            strName = "";
        }


        return strName;
    }
    /// <summary>
    /// Groups are appended to whatever ddlVendorGroup already holds. The -- Select -- item with
    /// value 0 always goes on top, even when the lookup fails or returns nothing.
    /// </summary>
    public void ShowVendorGroup()
    {
        ListItem ListItem;
        string resultText="";

        List<ListVendorGroup_Data> objVendorGroupData = new List<ListVendorGroup_Data>();


        if (objInv.Vendor_ListVendorGroup(ref objVendorGroupData, ref resultText) && objVendorGroupData.Count > 0)
        {
            for (int i = 0; i <= objVendorGroupData.Count - 1; i++)
            {
                ListItem = new ListItem();
                ListItem.Text = objVendorGroupData[i].VendorGroupName;
                ListItem.Value = objVendorGroupData[i].VendorGroupID.ToString();

                this.ddlVendorGroup.Items.Add(ListItem);
            }
        }

        this.ddlVendorGroup.Items.Insert(0, "-- Select --");
        this.ddlVendorGroup.Items[0].Value = "0";
    }
    /// <summary>
    /// Clears ddlVendor, then takes the group's stored shopid as the shop for the vendor list,
    /// replacing the vendorShop argument. A group ID with no row, such as the placeholder 0, uses
    /// shop 1. Example: group 4 stored with shopid 12 lists group 4's vendors at shop 12.
    /// </summary>
    public void ShowVendor(int vendorGroupID, int vendorShop)
    {
        DataTable dtbl = new DataTable();
        ListItem ListItem;
        string resultText = "";
        this.ddlVendor.Items.Clear();

        List<ListVendorDetail_Data> objVendorData = new List<ListVendorDetail_Data>();

        dtbl = objDB.List("select * from vendorgroup where vendorgroupid=" + vendorGroupID, objCnn);

        if (dtbl.Rows.Count > 0)
        {
            vendorShop = Convert.ToInt32(dtbl.Rows[0]["shopid"]);
        }
        else
        {
            vendorShop = 1;
        }

        if (objInv.Vendor_ListVendor(vendorGroupID, vendorShop, ref objVendorData, ref resultText) && objVendorData.Count > 0)
        {
            for (int i = 0; i <= objVendorData.Count - 1; i++)
            {
                ListItem = new ListItem();
                ListItem.Text = objVendorData[i].VendorName;
                ListItem.Value = objVendorData[i].VendorID.ToString();

                this.ddlVendor.Items.Add(ListItem);
            }
        }

        this.ddlVendor.Items.Insert(0, "-- Select --");
        this.ddlVendor.Items[0].Value = "0";
    }
    /// <summary>
    /// Rebuilds ddlDocumentType from the settings for LangID, then inserts Select: with value 0 at
    /// index 0, which moves the loaded types down by one.
    /// </summary>
    public void DocumentTypeInfo(int LangID)
    {
        List<DocumentTemplateSetting_Data> objData = new List<DocumentTemplateSetting_Data>();

        objData = Documents.GetDocumentTemplateSetting(objDB, objCnn, LangID);

        this.ddlDocumentType.Items.Clear();

        if (ddlDocumentType.Items.Count == 0)
        {
            for (int i = 0; i <= objData.Count - 1; i++)
            {
                ddlDocumentType.Items.Insert(i, objData[i].DocumentTypeName);
                ddlDocumentType.Items[i].Value = Convert.ToString(objData[i].DocumentTypeID);
            }
        }

        ddlDocumentType.Items.Insert(0, "Select:");
        ddlDocumentType.Items[0].Value = "0";

        if (Convert.ToDouble(Request.QueryString["Action"]) == EditDocMode)
        {
            this.ddlDocumentType.SelectedValue = Request.QueryString["DocumentTypeID"];
        }

    }


    /// <summary>
    /// Create Default DocumentType Setting
    /// If insert success , will return True , else return False
    /// </summary> 
    public bool CreateNewDocument(ref string resultText)
    {

        // Every template change in this class checks checkConHQ first; when it is false nothing is
        // called and resultText becomes msgCheckHQ. On success the new template's IDs go into the
        // hidden fields so later postbacks find it. This overload uses the page's DocumentTypeID.
        if (checkConHQ)
        {
            if (objInv.Template_NewTemplateDocument(DocumentTypeID, ref docData, ref resultText))
            {
                this.hdfDocumentID.Value = Convert.ToString(docData.TemplateID);
                this.hdfDocumentShopID.Value = Convert.ToString(docData.TemplateShopID);
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            resultText = msgCheckHQ;
            return false;
        }
    }

    /// <summary>
    /// Works like the first overload but also returns the new IDs through the ref parameters, which
    /// keep the caller's values on failure.
    /// </summary>
    public bool CreateNewDocument(ref string resultText, ref int templateID, ref int templateShopID)
    {
        if (checkConHQ)
        {
            if (objInv.Template_NewTemplateDocument(DocumentTypeID, ref docData, ref resultText))
            {
                this.hdfDocumentID.Value = Convert.ToString(docData.TemplateID);
                this.hdfDocumentShopID.Value = Convert.ToString(docData.TemplateShopID);
                templateID = docData.TemplateID;
                templateShopID = docData.TemplateShopID;
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            resultText = msgCheckHQ;
            return false;
        }
    }

    /// <summary>
    /// Takes the template type from templateTypeID instead of the page's DocumentTypeID.
    /// </summary>
    public bool CreateNewDocument(ref string resultText, int templateTypeID, ref int templateID, ref int templateShopID)
    {
        if (checkConHQ)
        {
            if (objInv.Template_NewTemplateDocument(templateTypeID, ref docData, ref resultText))
            {
                this.hdfDocumentID.Value = Convert.ToString(docData.TemplateID);
                this.hdfDocumentShopID.Value = Convert.ToString(docData.TemplateShopID);
                templateID = docData.TemplateID;
                templateShopID = docData.TemplateShopID;
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            resultText = msgCheckHQ;
            return false;
        }
    }

    /// <summary>
    /// Saves the code, name and note with the template held in docData, then writes its IDs to the
    /// hidden fields, which matters when the save has just given a new template its keys.
    /// </summary>
    public bool SaveDocument(string templateCode, string templateName, string templateNote, ref string resultText)
    {
        if (checkConHQ)
        {
            if (objInv.Template_SaveTemplateDataIntoDB(ref docData, templateCode, templateName, templateNote, ref resultText))
            {
                this.hdfDocumentID.Value = Convert.ToString(docData.TemplateID);
                this.hdfDocumentShopID.Value = Convert.ToString(docData.TemplateShopID);
                
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            resultText = msgCheckHQ;
            return false;
        }
    }

    /// <summary>
    /// This overload also stores the vendor, default tax type and date range, then sets all four
    /// lock flags. The true result depends only on the save call.
    /// </summary>
    public bool SaveDocument(string templateCode, string templateName, string templateNote, int vendorId, int defaultTaxType,
                            DateTime fromDate, DateTime toDate, ref string resultText)
    {
        if (checkConHQ)
        {
            if (objInv.Template_SaveTemplateDataIntoDB(ref docData, templateCode, templateName, templateNote,
                                                         vendorId, defaultTaxType, fromDate, toDate, ref resultText))
            {
                this.hdfDocumentID.Value = Convert.ToString(docData.TemplateID);
                this.hdfDocumentShopID.Value = Convert.ToString(docData.TemplateShopID);

                // Enble All Lock Edit
                objDB.sqlExecute("UPDATE documenttemplate SET " +
                                    "lockeditamount=1,lockeditprice=1,lockeditvattype=1,lockaddnewdocdetail=1 " +
                                    "WHERE templateid=" + docData.TemplateID +
                                    " AND templateshopid=" + docData.TemplateShopID, objCnn);

                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            resultText = msgCheckHQ;
            return false;
        }
    }

    /// <summary>
    /// The docData parameter hides the page field of the same name, so the caller chooses which
    /// object is cancelled and sees its updated state.
    /// </summary>
    public bool CancelDocment(ref DocumentTemplate_Data docData, ref string resultText)
    {
        if (checkConHQ)
        {
            if (objInv.Template_CancelTemplate(ref docData, ref resultText))
            {
                this.hdfDocumentID.Value = Convert.ToString(docData.TemplateID);
                this.hdfDocumentShopID.Value = Convert.ToString(docData.TemplateShopID);
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            resultText = msgCheckHQ;
            return false;
        }
    }

    /// <summary>
    /// The central reload run before every detail change. Template_LoadTemplateDetail receives the
    /// current and old ID pairs with the document ID before the shop ID, the reverse of this
    /// method's parameter order. The hidden fields are written on both success and failure, so they
    /// always match what docData ended up holding.
    /// </summary>
    public bool LoadNewDocument(int ShopID, int DocID, int oldShopID, int oldDocID, ref string resultText)
    {
        if (checkConHQ)
        {
            if (objInv.Template_LoadTemplateDetail(DocID, ShopID, oldDocID, oldShopID, ref docData, ref resultText))
            {

                this.hdfDocumentID.Value = Convert.ToString(docData.TemplateID);
                this.hdfDocumentShopID.Value = Convert.ToString(docData.TemplateShopID);

               
                return true;
            }
            else
            {
                this.hdfDocumentID.Value = Convert.ToString(docData.TemplateID);
                this.hdfDocumentShopID.Value = Convert.ToString(docData.TemplateShopID);
                return false;
            }
        }
        else
        {
            resultText = msgCheckHQ;
            return false;
        }
    }

    /// <summary>
    /// Closes both the connection that objDB queries use and the HQ connection at the end of every
    /// request.
    /// </summary>
    protected void Page_Unload(object sender, EventArgs e)
    {
        objCnn.Close();
        objCnnHQ.Close();
    }
}
