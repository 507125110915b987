using System.Diagnostics.CodeAnalysis;

namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine
{
    /// <summary>
    /// Contains customer info
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Continue", Justification = "To keep in line with Contoso ERP")]
    public class CustomerInfo
    {
        /// <summary>
        /// Explicit parameterless constructor. Every property keeps its default: strings null,
        /// booleans false, and nullable values null.
        /// </summary>
        public CustomerInfo()
        {
        }

        /// <summary>
        /// Customer id
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores", MessageId = "int", Justification = "To keep in line with Contoso ERP")]
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int", Justification = "To keep in line with Contoso ERP")]
        [SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores", MessageId = "long", Justification = "To keep in line with Contoso ERP")]
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "long", Justification = "To keep in line with Contoso ERP")]
        public string CustomerId { get; set; }

        /// <summary>
        /// Customers retail store ID
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores", MessageId = "Retail", Justification = "Identifies the retailstore")]
        public string RetailStoreID { get; set; }

        /// <summary>
        /// Customer group ID
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores", MessageId = "Group", Justification = "Group identification")]
        public string CustomerGroupID { get; set; }

        /// <summary>
        /// Customer company ID
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores", MessageId = "Company", Justification = "Company identification")]
        public string CompanyID { get; set; }

        /// <summary>
        /// If Reference is specified customer is adding or removing bammins
        /// If ReferenceText is specified customer is adding or removing credit
        /// </summary>
        public string ReferenceID { get; set; }

        /// <summary>
        /// Reference text
        /// </summary>
        public string ReferenceText { get; set; }

        /// <summary>
        /// Customer job title
        /// </summary>
        public string JobTitle { get; set; }

        /// <summary>
        /// Customer department
        /// </summary>
        public string Department { get; set; }

        /// <summary>
        /// Customer company
        /// </summary>
        public string Company { get; set; }

        /// <summary>
        /// Customer's work phone number
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int", Justification = "Not defining a phone number")]
        public string WorkPhone { get; set; }
        
        /// <summary>
        /// Customers work fax
        /// </summary>
        public string WorkFax { get; set; }
        
        /// <summary>
        /// Customers email
        /// </summary>
        public string Email { get; set; }
        
        /// <summary>
        /// Customers cellphone number
        /// </summary>
        public string MobilePhone { get; set; }
        
        /// <summary>
        /// Customers website
        /// </summary>
        public string WebPage { get; set; }
        /// <summary>
        /// Customer's office location.
        /// </summary>
        public string OfficeLocation { get; set; }
        /// <summary>
        /// Customer's home phone number
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int", Justification = "Not defining a phone number")]
        public string HomePhone { get; set; }
        
        /// <summary>
        /// Customers categories. Categories are divided by '|', i.e. "Fruit|Meat|Preserves"
        /// </summary>
        public string Categories { get; set; }
        
        /// <summary>
        /// Customers pager
        /// </summary>
        public string Pager { get; set; }
        
        /// <summary>
        /// Customers cellphone number
        /// </summary>
        public string CarPhone { get; set; }
        
        /// <summary>
        /// Customers homefax
        /// </summary>
        public string HomeFax { get; set; }
        
        /// <summary>
        /// Customers work2 phone number
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int", Justification = "Not defining a phone number")]
        public string Work2Phone { get; set; }
        
        /// <summary>
        /// Customer's home2 phone number
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int", Justification = "Not defining a phone number")]
        public string Home2Phone { get; set; }
        
        /// <summary>
        /// Customer's radio phone number
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int", Justification = "Not defining a phone number")]
        public string RadioPhone { get; set; }
        
        /// <summary>
        /// Customer's second email
        /// </summary>
        public string Email2 { get; set; }
        
        /// <summary>
        /// Customer's third email
        /// </summary>
        public string Email3 { get; set; }
        
        /// <summary>
        /// Customer's assistant name
        /// </summary>
        public string Assistant { get; set; }

        /// <summary>
        /// Customer's assistant's phone
        /// </summary>
        public string AssistantPhone { get; set; }

        /// <summary>
        /// Customer's birthday
        /// </summary>
        public string Birthday { get; set; }

        /// <summary>
        /// Customer's anniversary
        /// </summary>
        public string Anniversary { get; set; }

        /// <summary>
        /// Customer's spouse's name
        /// </summary>
        public string Spouse { get; set; }

        /// <summary>
        /// Customer's childrens names
        /// </summary>
        public string Children { get; set; }

        /// <summary>
        /// Customer's social id
        /// </summary>
        public string SocialId { get; set; }
        
        /// <summary>
        /// Customer's name title
        /// </summary>
        public string Name_Title { get; set; }
        
        /// <summary>
        /// Customer's name first and last name
        /// </summary>
        public string Name_Fullname { get; set; }

        /// <summary>
        /// Customer's first name
        /// </summary>
        public string Name_First { get; set; }

        /// <summary>
        /// Customer's middle name
        /// </summary>
        public string Name_Middle { get; set; }
        
        /// <summary>
        /// Customer's last name
        /// </summary>
        public string Name_Last { get; set; }
        
        /// <summary>
        /// Customer's name suffix
        /// </summary>
        public string Name_Suffix { get; set; }
        
        /// <summary>
        /// Customer's street name
        /// </summary>
        public string HomeAddress_Street { get; set; }
        
        /// <summary>
        /// Customer's second street name
        /// </summary>
        public string HomeAddress_Street2 { get; set; }

        /// <summary>
        /// Customer's city
        /// </summary>
        public string HomeAddress_City { get; set; }
        
        /// <summary>
        /// Customer's state, province
        /// </summary>
        public string HomeAddress_State { get; set; }

        /// <summary>
        /// Customer's zip code
        /// </summary>
        public string HomeAddress_Zip { get; set; }
        
        /// <summary>
        /// Customer's country
        /// </summary>
        public string HomeAddress_Country { get; set; }

        /// <summary>
        /// Determines whether this is a business customer
        /// </summary>
        public bool IsBusinessCustomer { get; set; }
        
        /// <summary>
        /// Customer's main address
        /// </summary>
        public Address HomeAddress { get; set; }

        /// <summary>
        /// Transaction type for the current customer
        /// </summary>
        public CustomerTransactionType TransactionType { get; set; }
        /// <summary>
        /// Determines whether or not the pos should generate customer number
        /// </summary>
        public bool CustomerNumberGeneratedInPOS { get; set; }
        /// <summary>
        /// Employee
        /// </summary>
        public bool Employee { get; set; }
        /// <summary>
        /// Customer's loyaltynumber
        /// Can be negative if a new member is created just after that no points are given
        /// </summary>
        public string LoyaltyNumber { get; set; }

        /// <summary>
        /// Show prices wo vat
        /// </summary>
        public bool ShowPricesExclusiveVAT { get; set; }
        /// <summary>
        /// Determines whether this customer is VAT exempted
        /// </summary>
        public bool IsVatExempted { get; set; }
        
        /// <summary>
        /// A notice, used when giving info about type of transaction
        /// </summary>
        public string Note { get; set; }

        /// <summary>
        /// Determines wether or not the customer should be checked agains credit limit
        /// </summary>
        public bool HasCreditLimit { get; set; }
        /// <summary>
        /// External Contact Info Id
        /// </summary>
        public string ExternalContactInfoId { get; set; }

        /// <summary>
        /// Language code of the customer
        /// </summary>
        public string LanguageCode { get; set; }
        /// <summary>
        /// Customer card number.
        /// </summary>
        public string CardNumber { get; set; }

        /// <summary>
        /// Determines if customer is credit blocked.
        /// </summary>
        public bool? IsCreditBlocked { get; set; }

        /// <summary>
        /// The amount that customer can have as loan without money change.
        /// </summary>
        public decimal? CreditLimit { get; set; }

        /// <summary>
        /// Determines if the customer is loyalty member
        /// </summary>
        public bool? IsLoyalty { get; set; }

    }
}
