using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BimManager.Core.DB
{
    /// <summary>
    /// Link table between entity and document, per project; the three GUIDs together form the key,
    /// so one document is linked once per entity and project.
    /// </summary>
    [Table("EntityDocumentEntity")]
    public class EntityDocumentEntity
    {
        /// <summary> El ejmplar (wall, beam) </summary>
        [Key, Column(Order = 0)]
        public Guid EntityGUID    { get; set; }

        /// <summary> El proyecto en el que ocurre </summary>
        [Key, Column(Order = 1)]
        public Guid ProjectGUID   { get; set; }

        /// <summary> El documento que se ha generado </summary>
        [Key, Column(Order = 2)]
        public Guid DocumentGUID  { get; set; }

        /// <summary> Quién lo ha relacionado </summary>
        [MaxLength(200), Required]
        public string RelatedBy   { get; set; } = string.Empty;

        /// <summary>Cuándo se ha relacionado </summary>
        public DateTime RelatedDate { get; set; }

        //RELACIÓN PADRES

        /// <summary> El padre entity </summary>
        public virtual Entity   Entity   { get; set; }

        /// <summary> El Documento que se ha generado </summary>
        public virtual Document Document { get; set; }
    }


}
