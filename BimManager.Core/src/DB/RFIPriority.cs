/*
 * Maps RFIPriority, a priority with a required name and an integer PriorityLevel, owned by one
 * BimCircle and referenced by RFI rows.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BimManager.Core.DB
{
    [Table("RFIPriority")]
    public class RFIPriority
    {
        [Key] public int RFIPriorityId { get; set; }
        [MaxLength(50), Required] public string Name { get; set; }
        public int PriorityLevel { get; set; }
        /// <summary>
        /// Not nullable, so every priority belongs to a circle.
        /// </summary>
        public int BimCircleId { get; set; }
        public virtual BimCircle BimCircle { get; set; }
        public virtual ICollection<RFI> RFIs { get; set; }
    }
}
