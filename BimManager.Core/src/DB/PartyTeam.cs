using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BimManager.Core.DB
{

    [Table("PartyTeam")]
    public class PartyTeam
    {
        /// <summary>
        /// TeamId and PartyGUID together are the key, so a team holds one row for each member.
        /// </summary>
        [Key, Column(Order = 0)]
        public int   TeamId      { get; set; }
        /// <summary>
        /// Foreign key to the Party.PartyGUID member.
        /// </summary>
        [Key, Column(Order = 1)]
        public Guid  PartyGUID   { get; set; }   // FK → Party.PartyGUID
        public bool IsAdministrator  { get; set; }
        public DateTime JoinedDateUtc { get; set; }
        public bool IsActive { get; set; }

        // navegación
        public virtual Party Party { get; set; }
        public virtual Team Team { get; set; }
    }
}
