/*
 * Data contracts for card payment messages exchanged as JSON. Every request derives from
 * RequestBase and carries the organisation, service center, workplace and job identifiers.
 * VoidRequest adds the transaction to cancel, and RefundRequest extends it with commission and
 * approval data. Each DataMember Name sets the JSON key, so property names may differ from wire
 * names. PurchaseResult describes a completed transaction, and TransactionList is a list of them.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ClerkLibrary.Equipment.Models
{
    [DataContract]
    public class PurchaseRequest : RequestBase
    {
        [DataMember(Name = "transactionAmount")]
        public double TransactionAmount { get; set; }

        [DataMember(Name = "commission")]
        public double Commission { get; set; }

        [DataMember(Name = "extServiceId")]
        public int ExtServiceId { get; set; }

        [DataMember(Name = "cityId")]
        public int CityId { get; set; }

        [DataMember(Name = "customerName")]
        public string CustomerName { get; set; }

        [DataMember(Name = "customerINN")]
        public string CustomerINN { get; set; }
    }

    [DataContract]
    public class PurchaseResult
    {
        [DataMember(Name = "transactionGuid")]
        public Guid TransactionGuid { get; set; }

        [DataMember(Name = "transactionAmount")]
        public double TransactionAmount { get; set; }

        [DataMember(Name = "currencyCode")]
        public string CurrencyCode { get; set; }

        [DataMember(Name = "customerName")]
        public string CustomerName { get; set; }

        [DataMember(Name = "pan")]
        public string PAN { get; set; }

        [DataMember(Name = "expityDate")]
        public string ExpiryDate { get; set; }

        [DataMember(Name = "cardholderName")]
        public string CardholderName { get; set; }

        [DataMember(Name = "issuerName")]
        public string IssuerName { get; set; }

        [DataMember(Name = "terminalId")]
        public string TerminalId { get; set; }

        [DataMember(Name = "merchantId")]
        public string MerchantId { get; set; }

        [DataMember(Name = "invoiceNumber")]
        public string InvoiceNumber { get; set; }

        [DataMember(Name = "approvalCode")]
        public string ApprovalCode { get; set; }

        [DataMember(Name = "transactionRrn")]
        public string TransactionRrn { get; set; }

        [DataMember(Name = "responseCode")]
        public string ResponseCode { get; set; }

        [DataMember(Name = "bankName")]
        public string BankName { get; set; }

        [DataMember(Name = "additionalData")]
        public string AdditionalData { get; set; }

        [DataMember(Name = "jobGuid")]
        public Guid JobGuid { get; set; }

        [DataMember(Name="time")]
        public string Time { get; set; }

        [DataMember(Name="date")]
        public string Date { get; set; }

        /// <summary>
        /// Not a DataMember, so it is never serialized. It is parsed from Time on each read and
        /// throws if Time is null or not in a TimeSpan format; for example "14:05:30" gives 14 h 5
        /// min 30 s.
        /// </summary>
        public TimeSpan TimeCalculated
        {
            get
            {
                return TimeSpan.Parse(Time);
            }
        }

        /// <summary>
        /// Parsed from Date on each read using the current culture's formats, so the same string
        /// may give different dates under different regional settings. Null or unparsable text
        /// throws.
        /// </summary>
        public DateTime DateCalculated
        {
            get
            {
                return DateTime.Parse(Date);
            }
        }
    }

    /// <summary>
    /// Through VoidRequest and RequestBase, a refund also serializes the transaction guid, amount,
    /// RRN and all base identifiers alongside these three keys.
    /// </summary>
    [DataContract]
    public class RefundRequest: VoidRequest
    {
        [DataMember(Name = "commission")]
        public double Commission { get; set; }

        [DataMember(Name = "approvalCode")]
        public string ApprovalCode { get; set; }

        [DataMember(Name = "additionalData")]
        public string AdditionalData { get; set; }
    }

    /// <summary>
    /// Abstract, so only the concrete request types are created. Its DataMembers are written
    /// together with the members of whichever subclass is serialized.
    /// </summary>
    [DataContract]
    public abstract class RequestBase
    {
        [DataMember(Name = "organisationGuid")]
        public Guid OrganisationGuid { get; set; }

        [DataMember(Name = "serviceCenterId")]
        public int ServiceCenterId { get; set; }

        [DataMember(Name = "workplaceId")]
        public int WorkplaceId { get; set; }

        [DataMember(Name = "jobGuid")]
        public Guid JobGuid { get; set; }
    }

    public class TransactionList: List<PurchaseResult>
    { }

    [DataContract]
    public class VoidRequest: RequestBase
    {
        [DataMember(Name = "transactionGuid")]
        public Guid TransactionGuid { get; set; }

        [DataMember(Name = "transactionAmount")]
        public double TransactionAmount { get; set; }

        [DataMember(Name = "transactionRrn")]
        public string TransactionRrn { get; set; }
    }
}
