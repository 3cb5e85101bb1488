/*
 * Serializable pending invoices, invoices and invoice rows for the sync service. Each copy
 * constructor takes the interface value and copies its properties. TELVIRIXInvoice also turns
 * every IAGSInvoiceRow into a TELVIRIXInvoiceRow, so the whole invoice is built from serializable
 * types. TELVIRIXInvoice is built from an IAGSInvoice but implements only IAGSInvoiceBase.
 */
using System;
using System.Collections.Generic;

namespace TELVIRIX.Server.Domain
{
	[Serializable]
	public class TELVIRIXPendingInvoice : IAGSPendingInvoice
	{
		public TELVIRIXPendingInvoice() { }

		/// <summary>
		/// A null invoice throws a NullReferenceException on the first property read.
		/// </summary>
		public TELVIRIXPendingInvoice(IAGSPendingInvoice invoice)
		{
			ID = invoice.ID;
			Prefix = invoice.Prefix;
			Created = invoice.Created;
			InvoiceNo = invoice.InvoiceNo;
			Name = invoice.Name;
			CompanyNo = invoice.CompanyNo;
			ProjectID = invoice.ProjectID;
			ProjectName = invoice.ProjectName;
			ResultUnit = invoice.ResultUnit;
			// The three Req arrays are assigned by reference, not copied, so this pending invoice
			// shares them with its source. A change to an element shows in both.
			ReqProjectIDs = invoice.ReqProjectIDs;
			ReqProjectNames = invoice.ReqProjectNames;
			ReqResultUnits = invoice.ReqResultUnits;
		}

		public int ID { get; set; }
		public string Prefix { get; set; }
		public DateTime Created { get; set; }
		public int InvoiceNo { get; set; }
		public string Name { get; set; }
		public string CompanyNo { get; set; }
		public int ProjectID { get; set; }
		public string ProjectName { get; set; }
		public string ResultUnit { get; set; }
		public int[] ReqProjectIDs { get; set; }
		public string[] ReqProjectNames { get; set; }
		public string[] ReqResultUnits { get; set; }
	}

	[Serializable]
	public class TELVIRIXInvoice : IAGSInvoiceBase
	{
		/// <summary>
		/// Leaves Rows null, unlike the copy constructor, which always sets an array.
		/// </summary>
		public TELVIRIXInvoice() { }

		/// <summary>
		/// Copies the header fields one by one, then rebuilds the rows. A null invoice throws on
		/// the first property read.
		/// </summary>
		public TELVIRIXInvoice(IAGSInvoice invoice)
		{
			ID = invoice.ID;
			Prefix = invoice.Prefix;
			InvoiceNo = invoice.InvoiceNo;
			Created = invoice.Created;
			OurReference = invoice.OurReference;
			YourReference = invoice.YourReference;
			ProjectID = invoice.ProjectID;
			ResultUnitID = invoice.ResultUnitID;
			OrderNo = invoice.OrderNo;
			YourOrderNo = invoice.YourOrderNo;
			CustomerNo = invoice.CustomerNo;
			AddressLine1 = invoice.AddressLine1;
			AddressLine2 = invoice.AddressLine2;
			AddressLine3 = invoice.AddressLine3;
			ZipCode = invoice.ZipCode;
			City = invoice.City;
			Country = invoice.Country;
			// Rows is never null after this constructor. A source with null Rows gives an empty
			// array, and two source rows give a two-element array in the same order.
			List<TELVIRIXInvoiceRow> rows = new List<TELVIRIXInvoiceRow>();
			if (invoice.Rows != null)
			{
				// Each row is copied into a new TELVIRIXInvoiceRow. A null element in invoice.Rows
				// throws in that row constructor.
				foreach (IAGSInvoiceRow row in invoice.Rows)
					rows.Add(new TELVIRIXInvoiceRow(row));
			}
			Rows = rows.ToArray();
		}

		public int ID { get; set; }
		public string Prefix { get; set; }
		public int InvoiceNo { get; set; }
		public DateTime Created { get; set; }
		public string OurReference { get; set; }
		public string YourReference { get; set; }
		public int ProjectID { get; set; }
		public string ResultUnitID { get; set; }
		public string OrderNo { get; set; }
		public string YourOrderNo { get; set; }
		public string CustomerNo { get; set; }
		public string AddressLine1 { get; set; }
		public string AddressLine2 { get; set; }
		public string AddressLine3 { get; set; }
		public string ZipCode { get; set; }
		public string City { get; set; }
		public string Country { get; set; }
		public TELVIRIXInvoiceRow[] Rows { get; set; }
	}

	[Serializable]
	public class TELVIRIXInvoiceRow : IAGSInvoiceRow
	{
		public TELVIRIXInvoiceRow() { }

		/// <summary>
		/// Copies all ten row fields. Amount, Price and Discount are taken unchanged as doubles.
		/// </summary>
		public TELVIRIXInvoiceRow(IAGSInvoiceRow row)
		{
			ArticleID = row.ArticleID;
			ArticleNo = row.ArticleNo;
			ArticleName = row.ArticleName;
			AccountNo = row.AccountNo;
			Unit = row.Unit;
			Amount = row.Amount;
			Price = row.Price;
			Discount = row.Discount;
			ProjectID = row.ProjectID;
			ResultUnitID = row.ResultUnitID;
		}

		public int ArticleID { get; set; }
		public string ArticleNo { get; set; }
		public string ArticleName { get; set; }
		public string AccountNo { get; set; }
		public string Unit { get; set; }
		public double Amount { get; set; }
		public double Price { get; set; }
		public double Discount { get; set; }
		public int ProjectID { get; set; }
		public string ResultUnitID { get; set; }
	}
}
