/*
 * Maps Team, a named group created by a Party, with PartyTeam rows for its members and
 * ECPGridTeamShare rows for its shared grids.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BimManager.Core.DB
{
    [Table("Team")]
    public class Team
    {
        [Key] public int TeamId { get; set; }
        [MaxLength(50), Required] public string Name { get; set; }
        /// <summary>
        /// Not nullable, so every team has a creating Party, linked by the ForeignKey on
        /// CreatedByParty.
        /// </summary>
        public Guid CreatedByPartyGUID { get; set; }
        public DateTime CreatedDateUtc{ get; set; }
        public bool   IsActive        { get; set; }
        public byte[] ProfilePicture { get; set; }

        [ForeignKey(nameof(CreatedByPartyGUID))]public virtual Party  CreatedByParty { get; set; }
        public virtual ICollection<PartyTeam> PartyTeams { get; set; }
        public virtual ICollection<ECPGridTeamShare> ECPGridTeamShares { get; set; }
    }
}
