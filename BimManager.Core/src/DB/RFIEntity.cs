using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BimManager.Core.DB
{
    /// <summary>
    /// Link table between RFI and entity; including ProjectGUID in the key means the same entity
    /// GUID in two projects yields two rows.
    /// </summary>
    [Table("RFIEntity")]
    public class RFIEntity
    {
        /// <summary> El RFI </summary>
        [Key, Column(Order = 0)]
        public Guid RFIGUID    { get; set; }

        /// <summary> El ejmplar (wall, beam ...) </summary>
        [Key, Column(Order = 1)]
        public Guid EntityGUID    { get; set; }

        /// <summary> El proyecto en el que ocurre </summary>
        [Key, Column(Order = 2)]
        public Guid ProjectGUID   { get; set; }

        // RELACIÓN PADRES 

        /// <summary> El RFI asociado </summary>
        public virtual RFI     RFI    { get; set; }

        /// <summary> El Entity asociado </summary>
        public virtual Entity  Entity { get; set; }
    }
}
