/*
 * Maps Individual, the person details of a Party: PartyGUID is both the key and the foreign key to
 * Party, and first and last names are required.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BimManager.Core.DB
{
    [Table("Individual")]
    public class Individual
    {
        [Key]
        public Guid PartyGUID { get; set; }
        [MaxLength(100), Required] public string FirstName { get; set; }
        [MaxLength(100), Required] public string LastName { get; set; }
        public DateTime? BirthDate { get; set; }
        
        [ForeignKey(nameof(PartyGUID))] public virtual Party Party { get; set; }
    }
}
