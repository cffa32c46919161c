/*
 * Maps Party, the shared record that AppUser, Customer, Organization, Individual, PartyTeam and
 * ECPGrid rows hang off, and the creator side of Team.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BimManager.Core.DB
{
    [Table("Party")]
    public class Party
    {
        [Key]         public Guid   PartyGUID         { get; set; }
        [MaxLength(100), Required] public string Name { get; set; }
        /// <summary>
        /// A plain flag; the class does not tie it to whether Organizations or Individuals hold
        /// rows.
        /// </summary>
        public bool  IsOrganization { get; set; }
        /// <summary>
        /// IsActive and CreatedUtc are nullable, so an unknown value stays distinct from false or a
        /// set time.
        /// </summary>
        public bool?  IsActive       { get; set; }
        public DateTime? CreatedUtc  { get; set; }        
        public Guid?  EntityGUID     { get; set; }        
        public Guid?  EntityProjectGUID { get; set; }
        public byte[] ProfilePicture { get; set; }
        // ─── Navegación ───
        public virtual ICollection<AppUser>      AppUsers      { get; set; }
        public virtual ICollection<Customer>     Customers     { get; set; }
        public virtual ICollection<Organization> Organizations { get; set; }
        public virtual ICollection<Individual>   Individuals   { get; set; }
        public virtual ICollection<PartyTeam>    PartyTeams    { get; set; }
        public virtual ICollection<ECPGrid>      ECPGrids      { get; set; }
        /// <summary>
        /// The inverse of Team.CreatedByParty, which uses CreatedByPartyGUID as its foreign key.
        /// </summary>
        public virtual ICollection<Team>         TeamsCreated  { get; set; }
    }
}
