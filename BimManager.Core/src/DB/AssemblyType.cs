/*
 * Entity Framework maps this class to the AssemblyType table, a named catalog row that
 * GlobalAssembly rows point at through their AssemblyTypeId.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BimManager.Core.DB
{
    [Table("AssemblyType")]
    public class AssemblyType
    {
        [Key] public int AssemblyTypeId { get; set; }

        /// <summary>
        /// Nullable, so a type need not belong to any BimCircle.
        /// </summary>
        public int? BimCircleId { get; set; }
        public virtual BimCircle BimCircle { get; set; }

        public virtual ICollection<GlobalAssembly> GlobalAssemblies { get; set; }

        [MaxLength(100), Required] public string Name { get; set; } = string.Empty;
    }
}
