/*
 * Maps the ElementCore table, with one row per element keyed by its own GUID, tied to a Project by
 * ProjectGUID and to an optional ElementCoreStatus. Each row keeps the source element's ids and
 * names, its colors and its raw mesh buffers, and lists its ElementCoreAssembly rows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BimManager.Core.DB
{
    [Table("ElementCore")]
    public class ElementCore
    {
        [Key]
        public Guid ElementCoreGUID { get; set; }
        public int? ElementCoreStatusId { get; set; }
        [Required]
        public Guid EntityGUID { get; set; }
        [Required]
        public Guid CreationGUID { get; set; }

        [MaxLength(100)]
        public string CategoryName { get; set; }
        [MaxLength(300)] 
        public string Description { get; set; }
        /// <summary>
        /// Required and capped at 45 characters, the same width as
        /// ElementCoreAssembly.OriginalUniqueId, which is part of that table's key.
        /// </summary>
        [MaxLength(45), Required]
        public string OriginalUniqueId { get; set; }
        [MaxLength(100)] 
        public string Origin { get; set; }
        public long OriginalId { get; set; }
        public long? OriginalTypeId { get; set; }
        public long? OriginalMaterialId { get; set; }
        [MaxLength(45)] 
        public string HEXBaseColor { get; set; }
        [MaxLength(45)] 
        public string HEXMetadataColor { get; set; }
        /// <summary>
        /// Indice is nullable here but is a non-null key column in ElementCoreAssembly.
        /// </summary>
        public int? Indice { get; set; }
        public bool IsRoot { get; set; }
        [MaxLength(100)] 
        public string TypeName { get; set; }
        [MaxLength(300)] 
        public string GeometryComments { get; set; }
        /// <summary>
        /// VertexPositions and MeshTriangleIndices are byte arrays with no length limit; the class
        /// does not say how they are laid out.
        /// </summary>
        public byte[] VertexPositions { get; set; }
        public byte[] MeshTriangleIndices { get; set; }
        public string CustomData { get; set; }
        [Required]
        public Guid ProjectGUID { get; set; }

        /// <summary>
        /// The status id is nullable, so an element may have no status.
        /// </summary>
        [ForeignKey(nameof(ElementCoreStatusId))]
        public virtual ElementCoreStatus ElementCoreStatus { get; set; }
        [ForeignKey(nameof(ProjectGUID))]
        public virtual Project Project { get; set; }
        public virtual ICollection<ElementCoreAssembly> ElementCoreAssemblies { get; set; }
    }
}
