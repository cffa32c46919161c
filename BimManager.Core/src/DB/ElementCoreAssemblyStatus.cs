/*
 * Maps the ElementCoreAssemblyStatus catalog: an integer id, a name of up to 100 characters and
 * the ElementCoreAssembly rows that carry this status.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BimManager.Core.DB
{
    [Table("ElementCoreAssemblyStatus")]
    public class ElementCoreAssemblyStatus
    {
        [Key] 
        public int ElementCoreAssemblyStatusId { get; set; }
        [MaxLength(100)] 
        public string Name { get; set; }
        
        public virtual ICollection<ElementCoreAssembly> ElementCoreAssemblies { get; set; }
    }
}
