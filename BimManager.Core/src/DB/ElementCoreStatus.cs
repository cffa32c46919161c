/*
 * Maps the ElementCoreStatus catalog, an id and a name of up to 100 characters, listing the
 * ElementCore rows whose nullable ElementCoreStatusId points here.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BimManager.Core.DB
{
    [Table("ElementCoreStatus")]
    public class ElementCoreStatus
    {
        [Key]
        public int ElementCoreStatusId { get; set; }
        [MaxLength(100)] 
        public string Name { get; set; }
        
        public virtual ICollection<ElementCore> ElementCores { get; set; }
    }
}
