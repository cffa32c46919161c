/*
 * Maps RFIType, a named RFI category that RFI rows reference through RFITypeId; its BimCircleId is
 * nullable, so a type may belong to no circle.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BimManager.Core.DB
{
    [Table("RFIType")]
    public class RFIType
    {
        [Key] public int    RFITypeId  { get; set; }
        [MaxLength(100), Required] public string Name { get; set; }
        public int? BimCircleId { get; set; }
        public virtual BimCircle BimCircle { get; set; }
        public virtual ICollection<RFI> RFIs { get; set; }
    }
}
