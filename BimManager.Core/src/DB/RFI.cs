using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BimManager.Core.DB
{
    /// <summary>
    /// Request for information, numbered within its BIM circle.
    /// </summary>
    [Table("RFI")]
    public class RFI
    {
        [Key] public Guid RFIGUID { get; set; }
        //pertenece a un circulo BIM que es quien lo define ese circulo en concreto
        public int BimCircleId { get; set; }
        /// <summary>
        /// RFINumber is the visible number; RFIGUID remains the real key.
        /// </summary>
        public int RFINumber { get; set; }
        public string Title { get; set; } = string.Empty;
        public string Description { get; set; }
        public int RFIStatusId { get; set; }
        public int RFIPriorityId { get; set; }
        //quién tiene en su cancha la pelota
        public int BallInCourtUserId { get; set; }
        //Creador del RFI
        public int CreatedByUserId { get; set; }
        /// <summary>
        /// All dates are stored in UTC; convert only for display.
        /// </summary>
        public DateTime CreatedDateUtc  { get; set; }
        public DateTime? DueDateUtc     { get; set; }
        public DateTime? ClosedDateUtc  { get; set; }

        //Campo para las concurrencias si se usa EF debería de servir
        [Timestamp]
        public byte[] RowVer { get; set; }   // EF mapeará a [RowVer] ROWVERSION

        /// <summary>
        /// Nullable: an RFI may have no type, unlike status and priority, which are required.
        /// </summary>
        public int? RFITypeId { get; set; }
        //navegación
        [ForeignKey(nameof(BimCircleId))]
        public virtual BimCircle BimCircle { get; set; }

        [ForeignKey(nameof(RFIStatusId))]
        public virtual RFIStatus Status { get; set; }
        [ForeignKey(nameof(RFIPriorityId))]
        public virtual RFIPriority Priority { get; set; }
        [ForeignKey(nameof(RFITypeId))]
        public virtual RFIType RFIType { get; set; }
        /// <summary>
        /// Linked entities and participating users, through RFIEntity and RFIUser.
        /// </summary>
        public virtual ICollection<RFIEntity> RFIEntities { get; set; }
        public virtual ICollection<RFIUser> RFIUsers { get; set; }
    }
}
