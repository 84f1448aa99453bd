/*
 * Plain data holders for the inventory module. They cover a document template with its detail
 * lines and summary totals, plus small records for material search results, units, vendors,
 * document types, list items and staff. None of them carries logic. Strings start empty, numbers
 * start at zero and dates start at DateTime.MinValue, so an instance can be filled field by field.
 * Status and VAT codes are enums, but the records keep them in plain int fields.
 */
using System;
using System.Collections.Generic;

namespace POSInventoryPOROModule
{
    public class DocumentTemplate_Data
    {
        /// <summary>
        /// These values are stored as ints in TemplateStatus. Cancelled is 99, not 2, so compare
        /// against the enum member rather than assuming a running sequence.
        /// </summary>
        public enum Status
        {
            New = 0,
            Saved = 1,
            Cancelled = 99
        }

        public int TemplateID;
        public int TemplateShopID;
        public int DocumentType;
        public string TemplateCode = "";
        public string TemplateName = "";
        public string TemplateNote = "";
        /// <summary>
        /// The cast is needed because the field is an int, so a new template starts at 0.
        /// </summary>
        public int TemplateStatus = (int)Status.New;
        public int VendorGroupID;
        public int VendorID;
        public int DefaultTaxType;
        /// <summary>
        /// Both dates start at DateTime.MinValue until a caller sets them.
        /// </summary>
        public DateTime FromDate = DateTime.MinValue;
        public DateTime ToDate = DateTime.MinValue;
        public int InsertStaffID;
        public int UpdateStaffID;
        public int CancelStaffID;
        /// <summary>
        /// The detail list and summary are created with the template, so callers can add lines and
        /// write totals without building them first.
        /// </summary>
        public List<DocDetail_Data> TemplateDetailList = new List<DocDetail_Data>();
        public DocSummary_Data DocSummary = new DocSummary_Data();
    }

    public class DocDetail_Data
    {
        public int DocDetailID;
        public int DocumentID;
        public int DocumentShopID;
        public int DocDetailOrdering;
        public int MaterialID;
        public string MaterialCode = "";
        public string MaterialName = "";
        public string SupplierMaterialCode = "";
        public decimal Amount;
        public int UnitID;
        public string UnitName = "";
        public decimal PricePerUnit;
        public decimal MaterialDiscount;
        public int MaterialVATType;
        public decimal MaterialNetPrice;
        public decimal DeliveryCost;
        public decimal DeliveryCost2;
    }

    public class DocSummary_Data
    {
        public decimal SubTotal;
        public decimal Discount;
        public decimal NetPrice;
        public decimal TotalVAT;
        public decimal GrandTotal;
    }

    public class Document_Data
    {
        /// <summary>
        /// Only one status is declared here: Approved, with the value 2.
        /// </summary>
        public enum Status
        {
            Approved = 2
        }
    }

    public class Material_Data
    {
        /// <summary>
        /// The three VAT kinds map to 0, 1 and 2.
        /// </summary>
        public enum VATType
        {
            NotVattable = 0,
            Vattable = 1,
            ExcludeVat = 2
        }
    }

    /// <summary>
    /// One search result row; the material search page reads its MaterialCode and MaterialName to
    /// build each table row.
    /// </summary>
    public class ListMaterialDetail_Data
    {
        public int MaterialID;
        public string MaterialCode = "";
        public string MaterialName = "";
        public decimal AddAmount;
        public int AddUnitLargeID;
        public int MaterialTaxType;
    }

    public class MaterialUnitForDocDetail_Data
    {
        public int UnitLargeID;
        public string UnitLargeName = "";
        public decimal DefaultPrice;
        public bool IsDefault;
    }

    public class ListVendorGroup_Data
    {
        public int VendorGroupID;
        public string VendorGroupName = "";
    }

    public class ListVendorDetail_Data
    {
        public int VendorID;
        public string VendorName = "";
    }

    public class DocumentTemplateSetting_Data
    {
        public int DocumentTypeID;
        public string DocumentTypeName = "";
    }

    /// <summary>
    /// A value/text pair, with an int value and a display text that defaults to empty.
    /// </summary>
    public class ListItem_Data
    {
        public int Value;
        public string Text = "";
    }

    public class Staff_Data
    {
        public int StaffID;
        public string StaffFirstName = "";
        public string StaffLastName = "";
    }
}
