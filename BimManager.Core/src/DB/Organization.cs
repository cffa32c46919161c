/*
 * Maps Organization, the company details of a Party: PartyGUID is both the key and the foreign
 * key, LegalName is required and TradeName is optional.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BimManager.Core.DB
{
    [Table("Organization")]
    public class Organization
    {
        [Key] public Guid PartyGUID { get; set; }
        [MaxLength(200), Required] public string LegalName { get; set; }
        [MaxLength(200)] public string TradeName { get; set; }
        public DateTime? RegistrationDate { get; set; }
        
        [ForeignKey(nameof(PartyGUID))] public virtual Party Party { get; set; }
    }
}
