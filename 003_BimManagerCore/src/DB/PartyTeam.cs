using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BimManager.Core.DB
{

    [Table("PartyTeam")]
    public class PartyTeam
    {
        /// <summary>
        /// TeamId alone is the key, so each team can hold only one row here.
        /// </summary>
        [Key]
        public int   TeamId      { get; set; }
        /// <summary>
        /// Foreign key to the Party.PartyGUID member.
        /// </summary>
        public Guid  PartyGUID   { get; set; }   // FK → Party.PartyGUID
        public bool IsAdministrator  { get; set; }
        public DateTime JoinedDateUtc { get; set; }
        public bool IsActive { get; set; }

        // navegación
        public virtual Party Party { get; set; }
        public virtual Team Team { get; set; }
    }
}
