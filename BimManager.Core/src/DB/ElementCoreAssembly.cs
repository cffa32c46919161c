/*
 * Maps ElementCoreAssembly, which links an element inside a project to an optional GlobalAssembly
 * and gives each link a status.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BimManager.Core.DB
{
    [Table("ElementCoreAssembly")]
    public class ElementCoreAssembly
    {
        /// <summary>
        /// The key spans four columns in Order 0 to 3 (ProjectGUID, ElementCoreEntityGUID,
        /// OriginalUniqueId, Indice), so one element can appear several times with different Indice
        /// values.
        /// </summary>
        [Key, Column(Order = 0)]
        public Guid ProjectGUID { get; set; }
        [Key, Column(Order = 1)] 
        public Guid ElementCoreEntityGUID { get; set; }
        [Key, Column(Order = 2), MaxLength(45)] 
        public string OriginalUniqueId { get; set; }
        [Key, Column(Order = 3)] 
        public int Indice { get; set; }
        public int ElementCoreAssemblyStatusId { get; set; }
        /// <summary>
        /// Nullable, so a row can exist before it is tied to a GlobalAssembly.
        /// </summary>
        public Guid? GlobalEntityGUID { get; set; }

        [ForeignKey(nameof(ElementCoreAssemblyStatusId))]
        public virtual ElementCoreAssemblyStatus ElementCoreAssemblyStatus { get; set; }
        public virtual GlobalAssembly GlobalAssembly { get; set; }
    }
}
