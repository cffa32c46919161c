/*
 * Maps GlobalAssembly, an assembly keyed by GlobalEntityGUID that has an optional AssemblyType and
 * a set of GlobalAssemblyQuantity version rows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BimManager.Core.DB
{
    [Table("GlobalAssembly")]
    public class GlobalAssembly
    {
        [Key] 
        public Guid GlobalEntityGUID { get; set; }
        /// <summary>
        /// The ForeignKey below links this nullable id to AssemblyType, so an assembly may have no
        /// type.
        /// </summary>
        public int? AssemblyTypeId { get; set; }
        [MaxLength(100)] 
        public string Name { get; set; }
        [MaxLength(300)] 
        public string Description { get; set; }
        public string CustomData { get; set; }
        /// <summary>
        /// EntityGUID and ProjectGUID are both nullable, and the class has no navigation properties
        /// for them.
        /// </summary>
        public Guid? EntityGUID { get; set; }
        public Guid? ProjectGUID { get; set; }

        [ForeignKey(nameof(AssemblyTypeId))]
        public virtual AssemblyType AssemblyType { get; set; }
        public virtual ICollection<GlobalAssemblyQuantity> GlobalAssemblyQuantities { get; set; }
    }
}
